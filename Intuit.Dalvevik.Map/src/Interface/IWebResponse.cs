namespace Intuit.Dalvevik.Map.Interface
{
    /// <summary>
    /// Fetches web resources for the services.
    /// </summary>
    public interface IWebResponse
    {
        /// <summary>
        /// The body of the response to a GET of url.
        /// </summary>
        string GetResponse(string url);
    }
}
