namespace Intuit.Dalvevik.ServiceBusInterop
{
    /// <summary>
    /// Told each time an async request is queued, so that its owner can drive
    /// ServiceBus.ExecuteAsyncRequest from the thread it chooses.
    /// </summary>
    public abstract class IAsyncCallNotifierInterop
    {
        public virtual void notifyAsyncCall()
        {
        }
    }
}
