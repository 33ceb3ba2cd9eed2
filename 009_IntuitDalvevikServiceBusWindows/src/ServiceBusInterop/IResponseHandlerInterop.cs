namespace Intuit.Dalvevik.ServiceBusInterop
{
    /// <summary>
    /// Receives the answer to an async request, registered on the bus under a handler id.
    /// </summary>
    public abstract class IResponseHandlerInterop
    {
        public virtual void handleResponse(string response)
        {
        }
    }
}
