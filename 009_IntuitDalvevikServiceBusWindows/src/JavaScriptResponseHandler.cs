using Intuit.Dalvevik.ServiceBusInterop;
using Intuit.Dalvevik.ServiceBusWindows.Logging;
using System;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    /**
     * 
     * JavaScript endpoints can schedule a callback to be invoked when response for
     * a particular request is available. JavaScriptResponseHandler class is responsible 
     * for invoking call backs registered by JavaScript endpoints  
     * 
     */
    class JavaScriptResponseHandler : IResponseHandlerInterop
    {
        /// <summary>
        /// Script function invoked with the response text; one handler serves a single response.
        /// </summary>
        private dynamic _functionCallback;
        private string _handlerId = "";

        public JavaScriptResponseHandler(string handlerId, dynamic callBackFunction)
        {
            _functionCallback = callBackFunction;
            _handlerId = handlerId;
        }

        /// <summary>
        /// The handler always unregisters itself, even when the callback throws or none is
        /// registered, so a handler id fires at most once.
        /// </summary>
        public override void handleResponse(string response)
        {
            Logger.Trace("JavaScriptResponseHandler : handlerId - " + _handlerId +" response - " + response);
            try
            {
                if (_functionCallback != null)
                {
                    _functionCallback(response);
                }
                else
                {
                    // Raised inside try so the finally block still unregisters the handler.
                    throw new Exception("Function call back is not registered");
                }
            }
            finally
            {
                ServiceBus.UnregisterResponseHandler(_handlerId);
            }
        }
    }
}
