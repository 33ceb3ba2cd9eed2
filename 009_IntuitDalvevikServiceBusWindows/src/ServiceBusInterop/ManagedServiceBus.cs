/*
 * Routes requests by endpoint uri to registered handlers, and answers by handler id to registered
 * response handlers, all kept in static collections under one lock. Sync calls look up the handler
 * and call it directly, returning an error JSON string when the uri is unknown. Async calls
 * capture the handler in a closure, queue it, signal ServiceBusAsyncRequestManager.SyncEvent, and
 * then either tell the registered notifier or start the manager's processing. executeAsyncRequest
 * takes one request at a time and resets the event when the queue is empty. Response handlers stay
 * registered after use until unregisterResponseHandler removes them.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.ServiceBusWindows;

namespace Intuit.Dalvevik.ServiceBusInterop
{
    /// <summary>
    /// The bus core: endpoints and response handlers registered by name, sync requests routed to
    /// the endpoint's handler on the caller's thread, async requests queued and run by
    /// executeAsyncRequest. With no async call notifier registered, ServiceBusAsyncRequestManager
    /// runs the queue on its own task.
    /// </summary>
    public static class ManagedServiceBus
    {
        /// <summary>
        /// Guards both dictionaries, the queue and the notifier; handlers are always called after
        /// the lock is released.
        /// </summary>
        private static readonly object syncObj = new object();
        private static readonly Dictionary<string, IRequestHandlerInterop> endPoints = new Dictionary<string, IRequestHandlerInterop>();
        private static readonly Dictionary<string, IResponseHandlerInterop> responseHandlers = new Dictionary<string, IResponseHandlerInterop>();
        /// <summary>
        /// Pending async requests in arrival order, each a closure over its handler and arguments.
        /// </summary>
        private static readonly Queue<Action> asyncRequests = new Queue<Action>();
        private static IAsyncCallNotifierInterop asyncCallNotifier;

        public static string SyncGet(string endPointUri, string headers, string resource)
        {
            IRequestHandlerInterop handler = FindEndPoint(endPointUri);
            // An unknown uri gives an error JSON string instead of an exception; a handler that
            // does not serve the verb still throws.
            return handler == null ? NotRegistered(endPointUri) : handler.syncGET(headers, resource);
        }

        public static string SyncPut(string endPointUri, string headers, string resource, string content)
        {
            IRequestHandlerInterop handler = FindEndPoint(endPointUri);
            return handler == null ? NotRegistered(endPointUri) : handler.syncPUT(headers, resource, content);
        }

        public static string SyncDelete(string endPointUri, string headers, string resource)
        {
            IRequestHandlerInterop handler = FindEndPoint(endPointUri);
            return handler == null ? NotRegistered(endPointUri) : handler.syncDELETE(headers, resource);
        }

        public static string SyncPost(string endPointUri, string headers, string resource, string content)
        {
            IRequestHandlerInterop handler = FindEndPoint(endPointUri);
            return handler == null ? NotRegistered(endPointUri) : handler.syncPOST(headers, resource, content);
        }

        public static string SyncHead(string endPointUri, string headers, string resource)
        {
            IRequestHandlerInterop handler = FindEndPoint(endPointUri);
            return handler == null ? NotRegistered(endPointUri) : handler.syncHEAD(headers, resource);
        }

        public static string SyncOptions(string endPointUri, string headers, string resource, string content)
        {
            IRequestHandlerInterop handler = FindEndPoint(endPointUri);
            return handler == null ? NotRegistered(endPointUri) : handler.syncOPTIONS(headers, resource, content);
        }

        /// <summary>
        /// Queues the request; false when no handler serves the endpoint.
        /// </summary>
        public static bool asyncGET(string endPointUri, string headers, string resource, string responseHandlerId)
        {
            IRequestHandlerInterop handler = FindEndPoint(endPointUri);
            // The handler is captured now, so unregistering the endpoint later does not stop the
            // queued request. With no handler, nothing is queued and false is returned.
            return handler != null && Enqueue(() => handler.asyncGET(headers, resource, responseHandlerId));
        }

        public static bool asyncPOST(string endPointUri, string headers, string resource, string content, string responseHandlerId)
        {
            IRequestHandlerInterop handler = FindEndPoint(endPointUri);
            return handler != null && Enqueue(() => handler.asyncPOST(headers, resource, content, responseHandlerId));
        }

        /// <summary>
        /// Returns the uri; a handler registered before under it is replaced.
        /// </summary>
        public static string RegisterEndPoint(string endPointUri, IRequestHandlerInterop requestHandler)
        {
            lock (syncObj)
            {
                // Assigning through the indexer replaces the old handler instead of throwing on a
                // duplicate uri.
                endPoints[endPointUri] = requestHandler;
            }
            return endPointUri;
        }

        public static bool IsEndPointRegistered(string endPointUri)
        {
            return FindEndPoint(endPointUri) != null;
        }

        /// <summary>
        /// Returns the handler removed, or null.
        /// </summary>
        public static IRequestHandlerInterop UnregisterEndPoint(string endPointUri)
        {
            lock (syncObj)
            {
                IRequestHandlerInterop handler;
                if (endPoints.TryGetValue(endPointUri, out handler))
                {
                    endPoints.Remove(endPointUri);
                }
                return handler;
            }
        }

        public static string registerResponseHandler(string responseHandlerId, IResponseHandlerInterop responseHandler)
        {
            lock (syncObj)
            {
                responseHandlers[responseHandlerId] = responseHandler;
            }
            return responseHandlerId;
        }

        /// <summary>
        /// Hands the response to the handler registered under the id; false when there is none.
        /// </summary>
        public static bool invokeResponseHandler(string responseHandlerId, string response)
        {
            IResponseHandlerInterop handler;
            lock (syncObj)
            {
                // A null id is looked up as an empty string, since a Dictionary rejects null keys.
                responseHandlers.TryGetValue(responseHandlerId ?? String.Empty, out handler);
            }
            if (handler == null)
            {
                return false;
            }
            // Runs outside the lock so a slow handler does not block other threads; the handler
            // stays registered, so a repeated id reaches it again.
            handler.handleResponse(response);
            return true;
        }

        public static IResponseHandlerInterop unregisterResponseHandler(string responseHandlerId)
        {
            lock (syncObj)
            {
                IResponseHandlerInterop handler;
                if (responseHandlers.TryGetValue(responseHandlerId, out handler))
                {
                    responseHandlers.Remove(responseHandlerId);
                }
                return handler;
            }
        }

        /// <summary>
        /// Runs the oldest queued async request; false when the queue is empty.
        /// </summary>
        public static bool executeAsyncRequest()
        {
            Action request;
            lock (syncObj)
            {
                if (asyncRequests.Count == 0)
                {
                    // Nothing is waiting: the queue's worker sleeps until the next request.
                    ServiceBusAsyncRequestManager.SyncEvent.Reset();
                    return false;
                }
                request = asyncRequests.Dequeue();
            }
            // Runs outside the lock; an exception from the handler, such as NotSupportedException
            // for a verb it does not serve, propagates to the caller of this method.
            request();
            return true;
        }

        public static void RegisterAsyncCallNotifier(IAsyncCallNotifierInterop notifier)
        {
            lock (syncObj)
            {
                // A later call replaces the notifier; while one is set, Enqueue does not start the
                // manager's processing.
                asyncCallNotifier = notifier;
            }
        }

        /// <summary>
        /// Returns the notifier removed, or null.
        /// </summary>
        public static IAsyncCallNotifierInterop UnregisterAsyncCallNotifier()
        {
            lock (syncObj)
            {
                IAsyncCallNotifierInterop notifier = asyncCallNotifier;
                asyncCallNotifier = null;
                return notifier;
            }
        }

        private static IRequestHandlerInterop FindEndPoint(string endPointUri)
        {
            lock (syncObj)
            {
                IRequestHandlerInterop handler;
                // A null uri is treated as empty, for the same reason as in invokeResponseHandler.
                endPoints.TryGetValue(endPointUri ?? String.Empty, out handler);
                return handler;
            }
        }

        private static bool Enqueue(Action request)
        {
            IAsyncCallNotifierInterop notifier;
            lock (syncObj)
            {
                asyncRequests.Enqueue(request);
                // Setting the event and the empty-queue Reset both happen under this lock, so that
                // Reset cannot slip in between queueing and signalling and leave a waiting request
                // unsignalled.
                ServiceBusAsyncRequestManager.SyncEvent.Set();
                // Read under the lock, but called only after the lock is released.
                notifier = asyncCallNotifier;
            }
            if (notifier != null)
            {
                notifier.notifyAsyncCall();
            }
            else
            {
                // Without a notifier, the manager starts processing the queue itself.
                ServiceBusAsyncRequestManager.BeginProcessAsyncQ();
            }
            // Always true once the request is queued; the async methods return false only for an
            // unknown endpoint.
            return true;
        }

        private static string NotRegistered(string endPointUri)
        {
            // Passes the uri, and a message naming it, to the error builder.
            return new ErrorJsonResponse().BuildErrorJson(endPointUri, "End point is not registered: " + endPointUri);
        }
    }
}
