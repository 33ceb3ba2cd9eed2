using System.Net;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    /// <summary>
    /// Pairs an outgoing request with the id of the response handler that should receive its reply.
    /// </summary>
    class RequestState
    {
        /// <summary>
        /// Gets or sets the response handler.
        /// </summary>
        /// <value>The response handler.</value>
        public string ResponseHandler { get; set; }
        /// <summary>
        /// Gets or sets the request.
        /// </summary>
        /// <value>The request.</value>
        public HttpWebRequest Request { get; set; }
    }
}
