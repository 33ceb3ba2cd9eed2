namespace Intuit.Dalvevik.Map.Interface
{
    /// <summary>
    /// Fetches web resources for the services.
    /// </summary>
    public interface IWebResponse
    {
    }
}
