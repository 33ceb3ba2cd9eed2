/*
 * Static entry point that forwards every request, registration and logger call to
 * ManagedServiceBus or Logger. Endpoints and response handlers are registered under string keys,
 * and requests and replies later look them up by those keys. Registration casts the managed base
 * classes to their interop interfaces, and unregistration casts the returned object back with as.
 * Async calls write a trace line and then pass the handler id through, so the reply reaches
 * whatever handler is registered under that id.
 */
using Intuit.Dalvevik.ServiceBusInterop;
using Intuit.Dalvevik.ServiceBusWindows.Logging;
using System;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    /**
     * Provides static APIs for making requests to various registered endpoints
     */
    public static class ServiceBus
    {
        /// <summary>
        /// Only stored here; none of the code in this class reads it.
        /// </summary>
        public static Boolean IsMultiThreadAllowed { get; set; }

 
        /// <summary>
        /// The sync methods return the endpoint handler's string result directly; for
        /// RemoteRequestHandler that result can be error JSON instead of an exception.
        /// </summary>
        public static string SyncGet(string endPointUri, string headers, string resource)
        {
            return ManagedServiceBus.SyncGet(endPointUri, headers, resource);
        }

        public static string SyncPut(string endPointUri, string headers, string resource, string content)
        {
            return ManagedServiceBus.SyncPut(endPointUri, headers, resource, content);
        }

        public static string SyncDelete(string endPointUri, string headers, string resource)
        {
            return ManagedServiceBus.SyncDelete(endPointUri, headers, resource);
        }

        public static string SyncPost(string endPointUri, string headers, string resource, string content)
        {
            return ManagedServiceBus.SyncPost(endPointUri, headers, resource, content);
        }

        public static string SyncHead(string endPointUri, string headers, string resource)
        {
            return ManagedServiceBus.SyncHead(endPointUri, headers, resource);
        }

        public static string SyncOptions(string endPointUri, string headers, string resource, string content)
        {
            return ManagedServiceBus.SyncOptions(endPointUri, headers, resource, content);
        }

        /// <summary>
        /// The returned bool comes from ManagedServiceBus. With RemoteRequestHandler the handler
        /// runs before this call returns, because its async methods block.
        /// </summary>
        public static bool AsyncGet(string endPointUri, string headers, string resource, string responseHandlerId)
        {
            Logger.Trace("ServiceBus.Asyncget() : uri - " + endPointUri + " handlerId - " + responseHandlerId);
            return ManagedServiceBus.asyncGET(endPointUri, headers, resource, responseHandlerId);
        }

        public static bool AsyncPost(string endPointUri, string headers, string resource, string content, string responseHandlerId)
        {
            Logger.Trace("ServiceBus.AsyncPost() : uri - " + endPointUri + " handlerId - " + responseHandlerId);
            return ManagedServiceBus.asyncPOST(endPointUri, headers, resource, content, responseHandlerId);
        }

        /// <summary>
        /// The handler is stored under endPointUri and later receives the headers, resource and
        /// content from calls addressed to that URI.
        /// </summary>
        public static string RegisterEndPoint(string endPointUri, RequestHandlerBase requestHandler)
        {
            return ManagedServiceBus.RegisterEndPoint(endPointUri, (IRequestHandlerInterop)requestHandler);
        }

        public static bool IsEndPointRegistered(string endPointUri)
        {
            return ManagedServiceBus.IsEndPointRegistered(endPointUri);
        }

        /// <summary>
        /// The as cast yields null whenever the removed object is not a RequestHandlerBase,
        /// including when nothing is returned.
        /// </summary>
        public static RequestHandlerBase UnregisterEndPoint(string endPointUri) 
        {
            return ManagedServiceBus.UnregisterEndPoint(endPointUri) as RequestHandlerBase;
        }


        /// <summary>
        /// A JavaScriptResponseHandler unregisters its own id after it handles a response, even
        /// when its callback throws, so it serves a single reply.
        /// </summary>
        public static string RegisterResponseHandler(string responseHandlerId, ResponseHandlerBase responseHandler)
        {
            return ManagedServiceBus.registerResponseHandler(responseHandlerId, (IResponseHandlerInterop)responseHandler);
        }

        public static bool InvokeResponseHandler(string responseHandlerId, string response)
        {
            return ManagedServiceBus.invokeResponseHandler(responseHandlerId, response);
        }

        /// <summary>
        /// Like UnregisterEndPoint, this gives null for any result that is not a
        /// ResponseHandlerBase.
        /// </summary>
        public static ResponseHandlerBase UnregisterResponseHandler(string responseHandlerId)
        {
            return ManagedServiceBus.unregisterResponseHandler(responseHandlerId) as ResponseHandlerBase;
        }


        /// <summary>
        /// Returns ManagedServiceBus's result unchanged.
        /// </summary>
        public static bool ExecuteAsyncRequest()
        {
            return ManagedServiceBus.executeAsyncRequest();
        }

        #region AsyncCallNotifier
        /// <summary>
        /// Notifiers derive from AsyncCallNotifierBase, which is how they satisfy the interop
        /// interface that this cast relies on.
        /// </summary>
        public static void RegisterAsyncCallNotifier(AsyncCallNotifierBase asyncCallNotifier)
        {
            ManagedServiceBus.RegisterAsyncCallNotifier((IAsyncCallNotifierInterop)asyncCallNotifier);
        }

        public static AsyncCallNotifierBase UnregisterAsyncCallNotifier()
        {
            return ManagedServiceBus.UnregisterAsyncCallNotifier() as AsyncCallNotifierBase;
        }

        #endregion

        #region Logger

        /// <summary>
        /// Every Logger call in the library, including ConsoleController's, goes to the instance
        /// installed here.
        /// </summary>
        public static void SetLogger(ILogger logger)
        {
            Logger.SetInstance(logger);
        }

        #endregion
    }

}
