namespace Intuit.Dalvevik.Quaroria.Service.Reporter
{
    /// <summary>
    /// Where the user started giving feedback from.
    /// </summary>
    public enum FeedbackStartContext
    {
        Keyword,
    }
}
