/*
 * Abstract base that joins the interop response-handler and async-handler interfaces and leaves
 * response storage, waiting and reset to subclasses.
 */
using Intuit.Dalvevik.ServiceBusInterop;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    public abstract class ResponseHandlerBase : IResponseHandlerInterop, IAsyncResponseHandler
    {
        public abstract string AvailableResponse { get; set; }

        public abstract void Reset();

        public abstract void WaitForResponse();
    }
}
