namespace Intuit.Dalvevik.Quaroria
{
    /// <summary>
    /// How a tax return is started or opened.
    /// </summary>
    public enum TaxReturnMode
    {
        Default,
        New,
        Ctor,
        Amend,
        Extension,
        PFStandardFed,
        DIRECTMODE,
        PATTERNMODE
    }
}
