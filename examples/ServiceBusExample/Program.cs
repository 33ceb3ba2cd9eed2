using System;
using System.IO;
using Intuit.Dalvevik.ServiceBusWindows;

namespace ServiceBusExample
{
    /// <summary>
    /// Starts notes-service.js as the endpoint local://notes and sends it the requests named on the
    /// command line, e.g. POST /todo "\"milk\"" GET /todo AGET / DELETE /todo. AGET and APOST go
    /// through the async queue.
    /// </summary>
    internal static class Program
    {
        private const string EndPoint = "local://notes";

        private static int Main(string[] args)
        {
            using (EmbeddedJavaScriptRequestHandler handler = new EmbeddedJavaScriptRequestHandler())
            {
                handler.Init("notes", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "notes-service.js"));
                ServiceBus.RegisterEndPoint(EndPoint, handler);
                // The endpoint is started with an empty JSON object as its context.
                handler.StartEndPoint(EndPoint, "{}");

                for (int i = 0; i < args.Length; i++)
                {
                    // Upper-cased so verbs may be typed in any case.
                    string verb = args[i].ToUpperInvariant();
                    string resource = args[++i];
                    bool hasContent = verb == "POST" || verb == "PUT" || verb == "APOST";
                    string content = hasContent ? args[++i] : null;
                    Console.WriteLine(verb + " " + resource + " -> " + Send(verb, resource, content));
                }
                ServiceBus.UnregisterEndPoint(EndPoint);
            }
            return 0;
        }

        private static string Send(string verb, string resource, string content)
        {
            // The synchronous verbs return here. Any other verb, including an unknown one, goes on
            // to the async path, where everything except AGET is sent as AsyncPost.
            switch (verb)
            {
                case "GET": return ServiceBus.SyncGet(EndPoint, "{}", resource);
                case "POST": return ServiceBus.SyncPost(EndPoint, "{}", resource, content);
                case "PUT": return ServiceBus.SyncPut(EndPoint, "{}", resource, content);
                case "DELETE": return ServiceBus.SyncDelete(EndPoint, "{}", resource);
            }
            // The GUID ties the queued request to its response handler.
            string id = Guid.NewGuid().ToString();
            using (AsyncResponseHandler response = new AsyncResponseHandler(id))
            {
                // The handler is registered before the request is queued, so a response that
                // arrives at once still finds it.
                ServiceBus.RegisterResponseHandler(id, response);
                bool queued = verb == "AGET" ? ServiceBus.AsyncGet(EndPoint, "{}", resource, id)
                                             : ServiceBus.AsyncPost(EndPoint, "{}", resource, content, id);
                if (!queued)
                {
                    return "not queued";
                }
                // Blocks until the response for this id arrives.
                response.WaitForResponse();
                return response.AvailableResponse;
            }
        }
    }
}
