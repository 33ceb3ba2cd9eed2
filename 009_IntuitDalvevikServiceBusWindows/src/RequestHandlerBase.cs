/*
 * Empty abstract base that ties request handlers to the interop request-handler interface.
 */
using Intuit.Dalvevik.ServiceBusInterop;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    public abstract class RequestHandlerBase : IRequestHandlerInterop
    {
    }
}
