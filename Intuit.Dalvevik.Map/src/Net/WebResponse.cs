using Intuit.Dalvevik.Map.Interface;

namespace Intuit.Dalvevik.Map.Net
{
    /// <summary>
    /// The application's IWebResponse.
    /// </summary>
    public class WebResponse : IWebResponse
    {
    }
}
