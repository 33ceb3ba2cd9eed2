using System.Diagnostics;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Quaroria.Kernel
{
    /// <summary>
    /// Opens web pages in the user's browser.
    /// </summary>
    public static class JumpToUrl
    {
        /// <summary>
        /// Opens url in the default browser; a failure is logged, not thrown.
        /// </summary>
        public static void StartBrowserAtUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (System.Exception e)
            {
                Logger.Instance().Error("JumpToUrl: cannot open " + url, e);
            }
        }
    }
}
