using System;
using System.Threading;
using System.Threading.Tasks;
using Intuit.Dalvevik.ServiceBusWindows.Logging;
using Intuit.Dalvevik.ServiceBusInterop;
using Microsoft.ClearScript.V8;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    /// <summary>
    /// The bus as a service script sees it (the global ServiceBus): timers, requests to other
    /// endpoints, and the answer to an async request the script was given.
    /// </summary>
    public class JavaScriptServiceBus
    {
        private readonly V8ScriptEngine _v8Engine;

        public JavaScriptServiceBus(V8ScriptEngine v8Engine)
        {
            _v8Engine = v8Engine;
        }

        /// <summary>
        /// Calls func with the given arguments once, after milliSecond milliseconds, off the
        /// script's thread.
        /// </summary>
        public void SetTimeout(object func, object milliSecond, object param1, object param2, object param3, object param4, object param5, object param6)
        {
            int delay = milliSecond is double || milliSecond is int ? Convert.ToInt32(milliSecond) : 0;
            Task.Delay(Math.Max(delay, 0)).ContinueWith(t => Call(func, param1, param2, param3, param4, param5, param6));
        }

        public void SetImmediate(object func, object param1, object param2, object param3, object param4, object param5, object param6)
        {
            Task.Run(() => Call(func, param1, param2, param3, param4, param5, param6));
        }

        /// <summary>
        /// Queues a GET to another endpoint; its answer is passed to callback.
        /// </summary>
        public bool AsyncGet(string endPointUri, string headers, string resource, object callback)
        {
            string handlerId = Guid.NewGuid().ToString();
            ManagedServiceBus.registerResponseHandler(handlerId, new JavaScriptResponseHandler(handlerId, callback));
            return ServiceBus.AsyncGet(endPointUri, headers, resource, handlerId);
        }

        /// <summary>
        /// Answers the async request that named responseHandlerId.
        /// </summary>
        public bool InvokeResponseHandler(string responseHandlerId, string response)
        {
            return ServiceBus.InvokeResponseHandler(responseHandlerId, response);
        }

        private void Call(object func, params object[] args)
        {
            try
            {
                ((dynamic)func)(args[0], args[1], args[2], args[3], args[4], args[5]);
            }
            catch (Exception ex)
            {
                Logger.Error("JavaScriptServiceBus: timer callback failed");
                Logger.Error(ex);
            }
        }
    }
}
