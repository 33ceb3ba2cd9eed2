/*
 * Empty abstract base that ties managed async-call notifiers to the interop notifier interface.
 */
using Intuit.Dalvevik.ServiceBusInterop;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    public abstract class AsyncCallNotifierBase : IAsyncCallNotifierInterop
    { 
    }
}
