/*
 * Base class for endpoint handlers: every verb, sync or async, throws NotSupportedException until
 * a subclass overrides it, so a handler implements only the verbs it serves.
 */
using System;

namespace Intuit.Dalvevik.ServiceBusInterop
{
    /// <summary>
    /// What the bus calls on the handler registered for an endpoint. A verb that a handler does
    /// not override is not supported by it.
    /// </summary>
    public abstract class IRequestHandlerInterop
    {
        /// <summary>
        /// ManagedServiceBus does not catch this, so a sync request gets it as an exception; an
        /// async one surfaces from executeAsyncRequest.
        /// </summary>
        public virtual string syncGET(string headers, string resource) { throw NotSupported("GET"); }

        public virtual string syncPOST(string headers, string resource, string content) { throw NotSupported("POST"); }

        public virtual string syncPUT(string headers, string resource, string content) { throw NotSupported("PUT"); }

        public virtual string syncDELETE(string headers, string resource) { throw NotSupported("DELETE"); }

        public virtual string syncHEAD(string headers, string resource) { throw NotSupported("HEAD"); }

        public virtual string syncOPTIONS(string headers, string resource, string content) { throw NotSupported("OPTIONS"); }

        public virtual void asyncGET(string headers, string resource, string responseHandlerId) { throw NotSupported("async GET"); }

        public virtual void asyncPOST(string headers, string resource, string content, string responseHandlerId) { throw NotSupported("async POST"); }

        public virtual void asyncPUT(string headers, string resource, string content, string responseHandlerId) { throw NotSupported("async PUT"); }

        public virtual void asyncDELETE(string headers, string resource, string responseHandlerId) { throw NotSupported("async DELETE"); }

        private Exception NotSupported(string verb)
        {
            // The message names the subclass; a handler class Foo asked for PUT gives "Foo does
            // not handle PUT".
            return new NotSupportedException(GetType().Name + " does not handle " + verb);
        }
    }
}
