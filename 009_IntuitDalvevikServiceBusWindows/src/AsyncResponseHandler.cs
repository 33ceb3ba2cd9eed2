/*
 * Wraps a ManualResetEvent so one thread can block until another delivers a response string for a
 * handler id. handleResponse stores the text in AvailableResponse and then signals.
 * WaitForResponse blocks until that signal, WaitOne only checks it, and Reset clears it for the
 * next round. Dispose unregisters the id from ServiceBus and releases the event.
 */
using Intuit.Dalvevik.ServiceBusWindows.Logging;
using System;
using System.Threading;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    public class AsyncResponseHandler : ResponseHandlerBase, IDisposable
    {
        private readonly string _responseHandlerId = String.Empty;
        private ManualResetEvent _syncEvent;

        public AsyncResponseHandler(string responseHandlerId)
        {
            _responseHandlerId = responseHandlerId;
            _syncEvent = new ManualResetEvent(false);
        }

        public override void Reset()
        {
            if (_syncEvent != null)
            {
                _syncEvent.Reset();
            }
        }

        public override void WaitForResponse()
        {
            if (_syncEvent != null)
            {
                _syncEvent.WaitOne();
            }
        }

        /// <summary>
        /// A zero timeout makes this a non-blocking check: it returns true only if the event is
        /// already signaled, and false if it is not or if the event is null.
        /// </summary>
        public bool WaitOne()
        {
            bool bWaitSuccess = false;
            if (_syncEvent != null)
            {
                bWaitSuccess = _syncEvent.WaitOne(0);
            }
            return bWaitSuccess;
        }

        /// <summary>
        /// The response is stored before the event is set, so a thread released by the signal reads
        /// the new value.
        /// </summary>
        public override void handleResponse(string response)
        {
            Logger.Trace("AsyncResponseHandler - handlerResponse() : For handler ID " + _responseHandlerId + " & response : " + response);
            AvailableResponse = response;
            if (_syncEvent != null)
            {
                _syncEvent.Set();
            }
        }

        public override string AvailableResponse { get; set; }

        public void Dispose()
        {
            CleanUp();
        }

        private void CleanUp()
        {
            ServiceBus.UnregisterResponseHandler(_responseHandlerId);
            if (_syncEvent != null)
            {
                _syncEvent.Dispose();
            }
        }
    }
}
