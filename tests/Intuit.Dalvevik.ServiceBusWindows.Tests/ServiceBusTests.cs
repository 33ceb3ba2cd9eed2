/*
 * Tests a bus that routes each request by endpoint name to a registered handler: a script handler
 * loaded from notes-service.js, a relay script that calls back into the bus, and a handler that
 * forwards to an HTTP server. Sync calls return JSON text directly. Async calls are checked
 * through Await, which registers a response handler under a fresh id before sending and then polls
 * until the answer arrives. Each test instance has its own endpoint name, and Dispose unregisters
 * that name after every test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Intuit.Dalvevik.ServiceBusWindows.Exceptions;
using Newtonsoft.Json.Linq;
using Intuit.Dalvevik.Tests;
using Xunit;

namespace Intuit.Dalvevik.ServiceBusWindows.Tests
{
    public class ServiceBusTests : IDisposable
    {
        /// <summary>
        /// A new Guid per test instance keeps tests from meeting on the same name in the shared,
        /// static bus registry.
        /// </summary>
        private readonly string endPoint = "local://notes-" + Guid.NewGuid().ToString("N");
        private EmbeddedJavaScriptRequestHandler handler;

        /// <summary>
        /// The order matters: Init loads the script, RegisterEndPoint makes the bus route to it,
        /// and StartEndPoint then passes the empty JSON config to the running endpoint.
        /// </summary>
        private void StartNotes()
        {
            handler = new EmbeddedJavaScriptRequestHandler();
            handler.Init("notes", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "notes-service.js"));
            ServiceBus.RegisterEndPoint(endPoint, handler);
            handler.StartEndPoint(endPoint, "{}");
        }

        /// <summary>
        /// Dispose runs even for tests that never called StartNotes, so handler can still be null
        /// here.
        /// </summary>
        public void Dispose()
        {
            ServiceBus.UnregisterEndPoint(endPoint);
            if (handler != null)
            {
                handler.Dispose();
            }
        }

        /// <summary>
        /// The send delegate receives the fresh id and must report success (true). The answer comes
        /// back as AvailableResponse once the handler signals.
        /// </summary>
        private static string Await(Func<string, bool> send)
        {
            string id = Guid.NewGuid().ToString();
            using (AsyncResponseHandler response = new AsyncResponseHandler(id))
            {
                // The id is registered before send runs, so an answer that arrives at once still
                // finds its handler.
                ServiceBus.RegisterResponseHandler(id, response);
                Assert.True(send(id));
                Assert.True(ThreadPoolWait(response));
                return response.AvailableResponse;
            }
        }

        /// <summary>
        /// Calls WaitOne up to 500 times with a 10 ms sleep after each false, so there is at least
        /// about 5 seconds of sleeping before giving up; the result of the final call decides.
        /// </summary>
        private static bool ThreadPoolWait(AsyncResponseHandler response)
        {
            for (int i = 0; i < 500 && !response.WaitOne(); i++)
            {
                Thread.Sleep(10);
            }
            return response.WaitOne();
        }

        /// <summary>
        /// Script answers wrap their payload as content.data; a missing content member throws here.
        /// </summary>
        private static JToken Data(string json)
        {
            return JObject.Parse(json)["content"]["data"];
        }

        /// <summary>
        /// This test is skipped, with the reason, where the V8 engine cannot be created.
        /// </summary>
        [V8Fact]
        public void JavaScriptEndPointAnswersSyncRequests()
        {
            StartNotes();
            Assert.Equal("todo", (string)Data(ServiceBus.SyncPost(endPoint, "{}", "/todo", "\"milk\"")));
            Assert.Equal("milk", (string)Data(ServiceBus.SyncGet(endPoint, "{}", "/todo")));
            ServiceBus.SyncPut(endPoint, "{}", "/todo", "\"bread\"");
            Assert.Equal("bread", (string)Data(ServiceBus.SyncGet(endPoint, "{}", "/todo")));
            Assert.Equal(200, (int)JObject.Parse(ServiceBus.SyncDelete(endPoint, "{}", "/todo"))["code"]);
            Assert.Equal(404, (int)JObject.Parse(ServiceBus.SyncGet(endPoint, "{}", "/todo"))["code"]);
        }

        [V8Fact]
        public void JavaScriptEndPointAnswersAsyncRequestsThroughTheResponseHandler()
        {
            StartNotes();
            // The async POST stores the object {"a":1} under /x, and the async GET reads back its
            // field a, which is 1.
            Assert.Equal("x", (string)Data(Await(id => ServiceBus.AsyncPost(endPoint, "{}", "/x", "{\"a\":1}", id))));
            Assert.Equal(1, (int)Data(Await(id => ServiceBus.AsyncGet(endPoint, "{}", "/x", id)))["a"]);
        }

        [V8Fact]
        public void ScriptCallsAnotherEndPointAsyncWithACallbackAndATimer()
        {
            StartNotes();
            ServiceBus.SyncPost(endPoint, "{}", "/greeting", "\"hello\"");
            string script = Path.GetTempFileName();
            // On asyncGET, the relay script waits 20 ms with setTimeout and then calls the notes
            // endpoint asynchronously. Its callback hands the answer to the caller's original id
            // through InvokeResponseHandler, so the answer goes through two async hops and a
            // timer.
            File.WriteAllText(script, @"var ServiceBusRequestHandler = {
                startEndPoint: function (uri, config) { },
                asyncGET: function (headers, resource, id) {
                    setTimeout(function () {
                        ServiceBus.AsyncGet('" + endPoint + @"', headers, resource, function (answer) {
                            ServiceBus.InvokeResponseHandler(id, answer);
                        });
                    }, 20);
                }
            };");
            // The relay name comes from the per-test endpoint name, so it stays unique as well.
            string relay = endPoint + "-relay";
            using (EmbeddedJavaScriptRequestHandler relayHandler = new EmbeddedJavaScriptRequestHandler())
            {
                relayHandler.Init("relay", script);
                ServiceBus.RegisterEndPoint(relay, relayHandler);
                // StartEndPoint is never called on the relay, yet it must still answer, with the
                // value "hello" stored on the notes endpoint just above.
                Assert.Equal("hello", (string)Data(Await(id => ServiceBus.AsyncGet(relay, "{}", "/greeting", id))));
                // Unregistering inside the using block takes the relay off the bus before its
                // handler is disposed.
                ServiceBus.UnregisterEndPoint(relay);
            }
        }

        [V8Fact]
        public void FailingScriptRaisesTheFailureEventAndReturnsErrorJson()
        {
            StartNotes();
            ScriptExecuteFailedEventArgs raised = null;
            // The listener keeps only the last arguments raised, so raised.ScriptMethod shows the
            // most recent failure.
            ScriptExecuteFailedEventHandler listener = (sender, args) => raised = args;
            ServiceFailureEvents.ScriptExecuteFailed += listener;
            try
            {
                JObject error = JObject.Parse(ServiceBus.SyncGet(endPoint, "{}", "/fail"));
                Assert.Equal(500, (int)error["code"]);
                Assert.Equal("failed", (string)error["content"]["status"]);
                // The source of the error is the name given to Init ("notes"), not the endpoint
                // address.
                Assert.Equal("notes", (string)error["content"]["source"]);
                Assert.Contains("asked to fail", (string)error["content"]["data"]);
                // The sync failure raises the event before SyncGet returns, so it can be checked
                // with no wait.
                Assert.Equal("syncGET", raised.ScriptMethod);

                Assert.Contains("asked to fail", (string)Data(Await(id => ServiceBus.AsyncGet(endPoint, "{}", "/fail", id))));
                // The event is raised on the queue's thread right after the error answer.
                for (int i = 0; i < 500 && raised.ScriptMethod != "asyncGET"; i++)
                {
                    Thread.Sleep(10);
                }
                // If the loop gave up, this assertion reports the method name that was last seen.
                Assert.Equal("asyncGET", raised.ScriptMethod);
            }
            finally
            {
                // The event is static, so the listener has to be removed or it would outlive this
                // test.
                ServiceFailureEvents.ScriptExecuteFailed -= listener;
            }
        }

        [V8Fact]
        public void ScriptThatDoesNotLoadRaisesLoadFailedAndThrows()
        {
            string script = Path.GetTempFileName();
            // The object literal is never closed, so the script cannot load.
            File.WriteAllText(script, "var ServiceBusRequestHandler = {");
            ScriptLoadFailedEventArgs raised = null;
            ScriptLoadFailedEventHandler listener = (sender, args) => raised = args;
            ServiceFailureEvents.ScriptLoadFailed += listener;
            try
            {
                // ThrowsAny accepts any exception type, derived types included.
                Assert.ThrowsAny<Exception>(() => new EmbeddedJavaScriptRequestHandler().Init("broken", script));
                Assert.Equal("broken", raised.ErrorSource);
            }
            finally
            {
                ServiceFailureEvents.ScriptLoadFailed -= listener;
            }
        }

        /// <summary>
        /// A plain Fact, because no script engine is needed when nothing is registered.
        /// </summary>
        [Fact]
        public void UnregisteredEndPointIsRefused()
        {
            Assert.False(ServiceBus.IsEndPointRegistered(endPoint));
            Assert.Equal(500, (int)JObject.Parse(ServiceBus.SyncGet(endPoint, "{}", "/"))["code"]);
            // An async send to an unknown endpoint reports false instead of producing an error
            // answer.
            Assert.False(ServiceBus.AsyncGet(endPoint, "{}", "/", "nobody"));
            Assert.False(ServiceBus.InvokeResponseHandler("nobody", "{}"));
        }

        [Fact]
        public void RemoteEndPointForwardsGetAndPostOverHttp()
        {
            // Binding to port 0 lets the OS choose a free port. The probe then frees it so that
            // HttpListener can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(prefix);
                server.Start();
                Thread serve = new Thread(() =>
                {
                    // The server answers exactly three requests: the GET, the POST and the async
                    // GET.
                    for (int i = 0; i < 3; i++)
                    {
                        HttpListenerContext context = server.GetContext();
                        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        // The echo sends back the method, path, body and Accept header. Double
                        // quotes in the body become single quotes so the body fits inside a JSON
                        // string without escaping, for example {"a":1} becomes {'a':1}.
                        byte[] answer = Encoding.UTF8.GetBytes("{\"method\":\"" + context.Request.HttpMethod + "\",\"path\":\"" +
                            context.Request.Url.AbsolutePath + "\",\"body\":\"" + body.Replace("\"", "'") + "\",\"accept\":\"" + context.Request.Headers["Accept"] + "\"}");
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                        context.Response.Close();
                    }
                });
                // A background thread cannot keep the test process alive while it is blocked in
                // GetContext.
                serve.IsBackground = true;
                serve.Start();

                string remote = "remote://" + Guid.NewGuid().ToString("N");
                // The base URL loses its trailing slash because the resource path brings its own
                // leading slash.
                ServiceBus.RegisterEndPoint(remote, new RemoteRequestHandler(prefix.TrimEnd('/')));
                try
                {
                    // The headers argument is JSON, and its Accept member arrives at the server as
                    // a real HTTP header.
                    JObject get = JObject.Parse(ServiceBus.SyncGet(remote, "{\"Accept\":\"application/json\"}", "/items"));
                    Assert.Equal("GET", (string)get["method"]);
                    Assert.Equal("/items", (string)get["path"]);
                    Assert.Equal("application/json", (string)get["accept"]);

                    // The resource may also be given as a JSON object with a path member; "items"
                    // still reaches the server as /items.
                    JObject post = JObject.Parse(ServiceBus.SyncPost(remote, "{}", "{\"path\":\"items\"}", "{\"a\":1}"));
                    Assert.Equal("POST", (string)post["method"]);
                    Assert.Equal("/items", (string)post["path"]);
                    Assert.Equal("{'a':1}", (string)post["body"]);

                    JObject asyncGet = JObject.Parse(Await(id => ServiceBus.AsyncGet(remote, "{}", "/later", id)));
                    Assert.Equal("/later", (string)asyncGet["path"]);

                    // Headers that are not JSON produce a 500 error whose source is the remote
                    // base URL, and the server answers no fourth request.
                    JObject failed = JObject.Parse(ServiceBus.SyncGet(remote, "not json", "/items"));
                    Assert.Equal(500, (int)failed["code"]);
                    Assert.Equal(prefix.TrimEnd('/'), (string)failed["content"]["source"]);
                }
                finally
                {
                    ServiceBus.UnregisterEndPoint(remote);
                }
            }
        }
    }
}
