using System.Net;
using Intuit.Dalvevik.Map.Interface;

namespace Intuit.Dalvevik.Map.Net
{
    /// <summary>
    /// IWebResponse over HTTP(S).
    /// </summary>
    public class WebResponse : IWebResponse
    {
        public string GetResponse(string url)
        {
            using (WebClient client = new WebClient())
            {
                return client.DownloadString(url);
            }
        }
    }
}
