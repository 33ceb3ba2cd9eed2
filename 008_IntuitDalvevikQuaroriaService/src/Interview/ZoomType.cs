namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
    /// <summary>
    /// The zoom change a <see cref="ZoomEventArgs"/> asks for.
    /// </summary>
    public enum ZoomType
    {
        In,
        Out,
        Reset,
        Specific,
    }
}
