/*
 * Contract for a holder of a settable response string, with reset and wait operations.
 */
namespace Intuit.Dalvevik.ServiceBusWindows
{
    interface IAsyncResponseHandler
    {
        string AvailableResponse { get; set; }
        void Reset();
        void WaitForResponse();
    }
}
