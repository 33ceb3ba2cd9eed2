/*
 * Hosts a JavaScript service inside a V8 engine and passes the bus's GET, POST, PUT and DELETE
 * requests into it. Init reads the script file, builds the engine, exposes the console,
 * consoleController and ServiceBus host objects, runs the script, and then adds timer and logging
 * helpers. If that last stage fails, the engine is disposed. StartEndPoint and each request method
 * call a global ServiceBusRequestHandler object that the script must define, so Init has to
 * succeed first. Failures are logged and reported through ServiceFailureEvents: StartEndPoint
 * rethrows them, sync requests return error JSON, and async requests send error JSON to their
 * response handler.
 */
using System;
using Intuit.Dalvevik.ServiceBusWindows.Exceptions;
using Intuit.Dalvevik.ServiceBusWindows.Logging;
using System.IO;
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    /// <summary>
    /// The expected order of calls is one Init overload, then StartEndPoint, then any number of
    /// request methods, then Dispose. Each instance owns the single V8ScriptEngine it creates and
    /// releases it in Dispose or the finalizer.
    /// </summary>
    public class EmbeddedJavaScriptRequestHandler : RequestHandlerBase, IDisposable
    {
        /// <summary>
        /// The path is used only in log messages. It is assigned just before the read attempt, so
        /// it holds the path even when reading fails.
        /// </summary>
        private string _jsFilePath = "";
        /// <summary>
        /// Used as ErrorSource in every failure event and as the service name in error JSON. It is
        /// set right after validation, so it is already filled in when read or engine failures are
        /// reported.
        /// </summary>
        private string _serviceName = "";
        /// <summary>
        /// Null until engine creation succeeds and null again after Dispose. Every request method
        /// reaches the script through this field. On a never-initialized or disposed handler,
        /// `_v8Engine.Script` throws NullReferenceException, and the generic catch of each request
        /// method turns that into an error response.
        /// </summary>
        private V8ScriptEngine _v8Engine;
        
        #region Init and start requests
        /// <summary>
        /// Passes false and -1, so the engine is always created without debugging.
        /// </summary>
        public void Init(string serviceName, string jsFilePath)
        {
            InitCommon(serviceName, jsFilePath, false, -1);
        }

        /// <summary>
        /// Debugging is enabled only when debugPort is positive. A zero or negative port falls back
        /// to a plain engine, so Init("svc", "a.js", 0) behaves like the two-argument overload.
        /// </summary>
        public void Init(string serviceName, string jsFilePath, int debugPort)
        {
            InitCommon(serviceName, jsFilePath, true, debugPort);    
        }

        /// <summary>
        /// Works in three stages: read the file, create the engine, then load the script and
        /// helpers. Each stage logs, raises a failure event and rethrows. Only the third stage
        /// disposes the engine when it fails.
        /// </summary>
        private void InitCommon(string serviceName, string jsFilePath, bool enableDebugPort, int debugPort)
        {
            // jsFilePath is checked before serviceName, so when both are empty the message names
            // the path. Neither check raises a failure event, because _serviceName is not yet
            // known.
            if (String.IsNullOrEmpty(jsFilePath))
            {
                throw new ArgumentException("EmbeddedJavaScriptRequestHandler: jsFilePath script is null or empty");
            }
            if (String.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentException("EmbeddedJavaScriptRequestHandler: serviceName is null or empty");
            }
            _serviceName = serviceName;

            string jsContent = string.Empty;

            // Read the file content

            try
            {
                _jsFilePath = jsFilePath;
                // ReadAllText loads the whole file as one string. Failures such as a missing file
                // or denied access are caught below.
                jsContent = File.ReadAllText(jsFilePath);
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failure in reading - " + jsFilePath);
                Logger.Error(ex);
                // Reported as an unknown failure carrying the raw exception message. The bare
                // throw that follows keeps the original stack trace for the caller.
                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs {ErrorSource = _serviceName, Message = ex.Message});
                throw;
            }
            

            // Create script engine
            try
            {
                // Both conditions must hold. The two-argument Init fails the first, and a
                // non-positive port fails the second.
                if (enableDebugPort && (debugPort > 0))
                {
                    // EnableDebugging lets a script debugger attach to this engine on debugPort.
                    _v8Engine = new V8ScriptEngine(V8ScriptEngineFlags.EnableDebugging, debugPort);
                }
                else
                {
                    _v8Engine = new V8ScriptEngine();
                }
                    
            
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed to Create V8 Script engine");
                Logger.Error(ex);
                // Engine creation failures raise OnScriptEngineFailed instead of an
                // unknown-failure event. The finally block further down does not cover this stage.
                ServiceFailureEvents.OnScriptEngineFailed(this, new ScriptEngineFailedEventArgs{ErrorSource = _serviceName, ScriptError = ex.Message});
                throw ex;
            }

            // Set to true only as the last step of the try. The finally block can therefore tell
            // success apart from every failing exit, including exception types neither catch
            // handles.
            bool scriptLoaded = false;
            try
            {
                // Two separate ConsoleController instances are registered under two names. The
                // logging helpers defined below go through consoleController, while script code
                // can also call console directly.
                _v8Engine.AddHostObject("consoleController", new ConsoleController());
                _v8Engine.AddHostObject("console", new ConsoleController());
                // ServiceBus receives this same engine, so the SetTimeout and SetImmediate
                // wrappers defined below can run script callbacks in it.
                _v8Engine.AddHostObject("ServiceBus", new JavaScriptServiceBus(_v8Engine));
                // The service script runs with the three host objects already in place, so its
                // top-level code can use console and ServiceBus. setTimeout, setImmediate and the
                // log helpers are assigned only after it finishes. Top-level calls to them run
                // before those definitions exist; functions called later, such as request
                // handlers, see them. The setTimeout and setImmediate assignments are made without
                // var, so they overwrite any globals of the same name the script set. They forward
                // at most six extra arguments to ServiceBus.
                _v8Engine.Execute(jsContent);

                // Define setTimeout and setImmediate methods that call into c# 

                _v8Engine.Execute(@"setTimeout = function(func, milliSecond, param1, param2, param3, param4, param5, param6 )
                                            {
                                                ServiceBus.SetTimeout(func, milliSecond, param1, param2, param3, param4, param5, param6);
                                            };
                                            setImmediate = function(func, param1, param2, param3, param4, param5, param6 )
                                            {
                                                ServiceBus.SetImmediate(func, param1, param2, param3, param4, param5, param6);
                                            };");

                // Enable JavaScript to call in to C# for logging in C#

                EnableConsoleCallBacksFromJavaScript();
                // Reached only after the service script, the timer wrappers and the log helpers
                // have all executed without throwing.
                scriptLoaded = true;
            }
            catch (ScriptEngineException scriptFailure)
            {
                // Logs the string hash of the script text rather than the text itself, so the log
                // can hint at which content was loaded without copying the script into it.
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed to Load - " + jsFilePath + " -JsContent hash is - " + jsContent.GetHashCode());
                Logger.Error(scriptFailure.ErrorDetails);
                Logger.Error(scriptFailure);
                // ErrorDetails carries the script engine's description of the error, and it is
                // passed on as ScriptError. The bare throw afterwards still surfaces the failure
                // to the Init caller.
                ServiceFailureEvents.OnScriptLoadFailed(this, new ScriptLoadFailedEventArgs
                {
                    ErrorSource = _serviceName,
                    ScriptError = scriptFailure.ErrorDetails
                });
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Unknown failure in loading - " + jsFilePath + " -JsContent hash is - " + jsContent.GetHashCode());
                Logger.Error(ex);

                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs { ErrorSource = _serviceName, Message = ex.Message });
                throw;
            }
            finally
            {
                // On any failure in this stage, the engine built above is disposed, so a
                // half-loaded script never stays alive. This also marks the handler as disposed
                // and sets _v8Engine to null.
                if (!scriptLoaded)
                {
                    Logger.Info("EmbeddedJavaScriptRequestHandler : Disposing V8 engine");
                    // After this call isDisposed is true, so a later Dispose or the finalizer does
                    // nothing more.
                    this.Dispose();
                }
            }
        }

        /// <summary>
        /// Defines seven global log functions as top-level var declarations, which makes them
        /// visible to the service script's functions. log passes only the message; the others put a
        /// level string first. For example, logWarn('x') calls consoleController.log('WARNING',
        /// 'x').
        /// </summary>
        private void EnableConsoleCallBacksFromJavaScript()
        {
            _v8Engine.Execute(@"var log = function(message)
                                        { 
                                            consoleController.log(message);
                                        };
                                   var logTrace = function(message)
                                        { 
                                            consoleController.log('TRACE', message);
                                        };
                                   var logDebug = function(message)
                                        { 
                                            consoleController.log('DEBUG', message);
                                        };
                                   var logInfo = function(message)
                                        { 
                                            consoleController.log('INFO', message);
                                        };
                                   var logWarn = function(message)
                                        { 
                                            consoleController.log('WARNING', message);
                                        };
                                   var logError = function(message)
                                        { 
                                            consoleController.log('ERROR', message);
                                        };
                                   var logFatal = function(message)
                                        { 
                                            consoleController.log('FATAL', message);
                                        };");
        }


        // Invoke JS start method
        public void StartEndPoint(string endpointUri, string config)
        {
            // Writes both endpointUri and the full config string at trace level.
            Logger.Trace(String.Format("JavaScriptService StartEndPoint() : endpointUri - {0} , config - {1}", endpointUri, config));
            try
            {

                // Script exposes the engine's globals dynamically. The loaded script must define
                // ServiceBusRequestHandler with a startEndPoint function. An error from the lookup
                // or from the call lands in one of the two catches below.
                _v8Engine.Script.ServiceBusRequestHandler.startEndPoint(endpointUri, config);
            }
            catch (ScriptEngineException scriptFailure)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed to StartEndPoint for " + _jsFilePath);
                Logger.Error(scriptFailure.ErrorDetails);
                Logger.Error(scriptFailure);
                // Unlike the request methods, this rethrows after raising the event, so the caller
                // learns that the endpoint did not start.
                ServiceFailureEvents.OnScriptExecuteFailed(this, new ScriptExecuteFailedEventArgs { ErrorSource = _serviceName, ScriptError = scriptFailure.ErrorDetails, ScriptMethod = "StartEndPoint" });
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Unknown failure in StartEndPoint - " + _jsFilePath);
                Logger.Error(ex);
                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs { ErrorSource = _serviceName, Message = ex.Message });
                throw;
            }
        }
        #endregion Init and start requests

        #region JavaScript requests

        /// <summary>
        /// Returns whatever the script's syncGET produces. Failures caught here are never thrown to
        /// the caller; instead it gets the JSON from ErrorJsonResponse.BuildErrorJson for this
        /// service and message.
        /// </summary>
        public override string syncGET(string headers, string resource)
        {
            Logger.Trace(String.Format("JavaScriptService syncGET() : headers - {0} , resource - {1}", headers, resource));
            string responseJson = "";
            // invoke the javascript function
            try
            {
                // The dynamic result is converted to string inside the try. A result that cannot
                // convert therefore fails into the generic catch rather than escaping.
                responseJson = _v8Engine.Script.ServiceBusRequestHandler.syncGET(headers, resource);
            }
            catch (ScriptEngineException scriptFailure)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed in syncGET for " + _jsFilePath);
                Logger.Error(scriptFailure.ErrorDetails);
                Logger.Error(scriptFailure);
                // The error response is built before the event is raised, so it is ready to return
                // once the event handlers finish.
                responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, scriptFailure.ErrorDetails);
                ServiceFailureEvents.OnScriptExecuteFailed(this, new ScriptExecuteFailedEventArgs{ErrorSource = _serviceName, ScriptError = scriptFailure.ErrorDetails, ScriptMethod = "syncGET"});
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Unknown failure in syncGET - " + _jsFilePath);
                Logger.Error(ex);
                responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, ex.Message);
                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs { ErrorSource = _serviceName, Message = ex.Message });
            }
            

            return responseJson;
        }

        /// <summary>
        /// The script is expected to answer later through responseHandlerId. This method returns as
        /// soon as the script call returns and yields no value of its own.
        /// </summary>
        public override void asyncGET(string headers, string resource, string responseHandlerId)
        {
            Logger.Trace("JavaScriptService AsyncGet() : handlerId - " + responseHandlerId);
            // invoke the javascript function
            try
            {
                _v8Engine.Script.ServiceBusRequestHandler.asyncGET(headers, resource, responseHandlerId);
            }
            catch (ScriptEngineException scriptFailure)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed in asyncGET for " + _jsFilePath);
                Logger.Error(scriptFailure.ErrorDetails);
                Logger.Error(scriptFailure);
                string responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, scriptFailure.ErrorDetails);
                // On failure, C# answers the handler id itself with error JSON, so the waiting
                // caller still gets a reply. InvokeResponseHandler runs before the event is
                // raised. If it throws, the event is skipped and that exception leaves the method.
                Intuit.Dalvevik.ServiceBusWindows.ServiceBus.InvokeResponseHandler(responseHandlerId, responseJson);
                ServiceFailureEvents.OnScriptExecuteFailed(this, new ScriptExecuteFailedEventArgs { ErrorSource = _serviceName, ScriptError = scriptFailure.ErrorDetails, ScriptMethod = "asyncGET" });
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Unknown failure in asyncGET - " + _jsFilePath);
                Logger.Error(ex);
                string responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, ex.Message);
                // Same immediate error reply as the branch above, carrying the plain exception
                // message instead of script error details.
                Intuit.Dalvevik.ServiceBusWindows.ServiceBus.InvokeResponseHandler(responseHandlerId, responseJson);
                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs { ErrorSource = _serviceName, Message = ex.Message });
            }
        }

        /// <summary>
        /// Follows the syncGET pattern, with content passed through to the script's syncPOST. It
        /// has no trace log, and failures return error JSON instead of throwing.
        /// </summary>
        public override string syncPOST(string headers, string resource, string content)
        {
            string responseJson = "";
            // invoke the javascript function
            try
            {
                responseJson = _v8Engine.Script.ServiceBusRequestHandler.syncPOST(headers, resource, content);
            }
            catch (ScriptEngineException scriptFailure)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed in syncPOST for " + _jsFilePath);
                Logger.Error(scriptFailure.ErrorDetails);
                Logger.Error(scriptFailure);
                responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, scriptFailure.ErrorDetails);
                ServiceFailureEvents.OnScriptExecuteFailed(this, new ScriptExecuteFailedEventArgs { ErrorSource = _serviceName, ScriptError = scriptFailure.ErrorDetails, ScriptMethod = "syncPOST" });
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Unknown failure in syncPOST - " + _jsFilePath);
                Logger.Error(ex);
                responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, ex.Message);
                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs { ErrorSource = _serviceName, Message = ex.Message });
            }

            return responseJson;
        }

        /// <summary>
        /// Follows the asyncGET pattern with content added. On failure, error JSON goes to
        /// responseHandlerId before the failure event is raised.
        /// </summary>
        public override void asyncPOST(string headers, string resource, string content, string responseHandlerId)
        {
            Logger.Trace("JavaScriptService AsyncPOST() : handlerId - " + responseHandlerId);
            // invoke the javascript function
            try
            {
                _v8Engine.Script.ServiceBusRequestHandler.asyncPOST(headers, resource, content, responseHandlerId);
            }
            catch (ScriptEngineException scriptFailure)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed in asyncPOST for " + _jsFilePath);
                Logger.Error(scriptFailure.ErrorDetails);
                Logger.Error(scriptFailure);
                var responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, scriptFailure.ErrorDetails);
                Intuit.Dalvevik.ServiceBusWindows.ServiceBus.InvokeResponseHandler(responseHandlerId, responseJson);
                ServiceFailureEvents.OnScriptExecuteFailed(this, new ScriptExecuteFailedEventArgs { ErrorSource = _serviceName, ScriptError = scriptFailure.ErrorDetails, ScriptMethod = "asyncPOST" });
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Unknown failure in asyncPOST - " + _jsFilePath);
                Logger.Error(ex);
                var responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, ex.Message);
                Intuit.Dalvevik.ServiceBusWindows.ServiceBus.InvokeResponseHandler(responseHandlerId, responseJson);
                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs { ErrorSource = _serviceName, Message = ex.Message });
            }
        }

        /// <summary>
        /// Async delete with no body. Success relies on the script answering through
        /// responseHandlerId; on failure, C# replies to the handler itself.
        /// </summary>
        public override void asyncDELETE(string headers, string resource, string responseHandlerId)
        {
            Logger.Trace("JavaScriptService AsyncDELETE() : handlerId - " + responseHandlerId);
            // invoke the javascript function
            try
            {
                _v8Engine.Script.ServiceBusRequestHandler.asyncDELETE(headers, resource, responseHandlerId);
            }
            catch (ScriptEngineException scriptFailure)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed in asyncDELETE for " + _jsFilePath);
                Logger.Error(scriptFailure.ErrorDetails);
                Logger.Error(scriptFailure);
                var responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, scriptFailure.ErrorDetails);
                Intuit.Dalvevik.ServiceBusWindows.ServiceBus.InvokeResponseHandler(responseHandlerId, responseJson);
                ServiceFailureEvents.OnScriptExecuteFailed(this, new ScriptExecuteFailedEventArgs { ErrorSource = _serviceName, ScriptError = scriptFailure.ErrorDetails, ScriptMethod = "asyncDELETE" });
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Unknown failure in asyncDELETE - " + _jsFilePath);
                Logger.Error(ex);
                var responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, ex.Message);
                Intuit.Dalvevik.ServiceBusWindows.ServiceBus.InvokeResponseHandler(responseHandlerId, responseJson);
                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs { ErrorSource = _serviceName, Message = ex.Message });
            }
        }

        /// <summary>
        /// Same structure as asyncPOST, calling the script's asyncPUT with headers, resource,
        /// content and the handler id.
        /// </summary>
        public override void asyncPUT(string headers, string resource, string content, string responseHandlerId)
        {
            Logger.Trace("JavaScriptService AsyncPUT() : handlerId - " + responseHandlerId);
            // invoke the javascript function
            try
            {
                _v8Engine.Script.ServiceBusRequestHandler.asyncPUT(headers, resource, content, responseHandlerId);
            }
            catch (ScriptEngineException scriptFailure)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed in asyncPUT for " + _jsFilePath);
                Logger.Error(scriptFailure.ErrorDetails);
                Logger.Error(scriptFailure);
                var responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, scriptFailure.ErrorDetails);
                Intuit.Dalvevik.ServiceBusWindows.ServiceBus.InvokeResponseHandler(responseHandlerId, responseJson);
                ServiceFailureEvents.OnScriptExecuteFailed(this, new ScriptExecuteFailedEventArgs { ErrorSource = _serviceName, ScriptError = scriptFailure.ErrorDetails, ScriptMethod = "asyncPUT" });
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Unknown failure in asyncPUT - " + _jsFilePath);
                Logger.Error(ex);
                var responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, ex.Message);
                Intuit.Dalvevik.ServiceBusWindows.ServiceBus.InvokeResponseHandler(responseHandlerId, responseJson);
                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs { ErrorSource = _serviceName, Message = ex.Message });
            }
        }

        /// <summary>
        /// Same flow as syncGET, calling the script's syncDELETE. It returns error JSON instead of
        /// throwing on any caught failure.
        /// </summary>
        public override string syncDELETE(string headers, string resource)
        {
            Logger.Trace(String.Format("JavaScriptService syncDELETE() : headers - {0} , resource - {1}", headers, resource));
            string responseJson = "";
            // invoke the javascript function
            try
            {
                responseJson = _v8Engine.Script.ServiceBusRequestHandler.syncDELETE(headers, resource);
            }
            catch (ScriptEngineException scriptFailure)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed in syncDELETE for " + _jsFilePath);
                Logger.Error(scriptFailure.ErrorDetails);
                Logger.Error(scriptFailure);
                responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, scriptFailure.ErrorDetails);
                ServiceFailureEvents.OnScriptExecuteFailed(this, new ScriptExecuteFailedEventArgs { ErrorSource = _serviceName, ScriptError = scriptFailure.ErrorDetails, ScriptMethod = "syncDELETE" });
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Unknown failure in syncDELETE - " + _jsFilePath);
                Logger.Error(ex);
                responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, ex.Message);
                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs { ErrorSource = _serviceName, Message = ex.Message });
            }


            return responseJson;
        }

        /// <summary>
        /// Same flow as syncPOST, calling the script's syncPUT. Like syncPOST, it writes no trace
        /// log on entry.
        /// </summary>
        public override string syncPUT(string headers, string resource, string content)
        {
            string responseJson = "";
            // invoke the javascript function
            try
            {
                responseJson = _v8Engine.Script.ServiceBusRequestHandler.syncPUT(headers, resource, content);
            }
            catch (ScriptEngineException scriptFailure)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Failed in syncPUT for " + _jsFilePath);
                Logger.Error(scriptFailure.ErrorDetails);
                Logger.Error(scriptFailure);
                responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, scriptFailure.ErrorDetails);
                ServiceFailureEvents.OnScriptExecuteFailed(this, new ScriptExecuteFailedEventArgs { ErrorSource = _serviceName, ScriptError = scriptFailure.ErrorDetails, ScriptMethod = "syncPUT" });
            }
            catch (Exception ex)
            {
                Logger.Error("EmbeddedJavaScriptRequestHandler: Unknown failure in syncPUT - " + _jsFilePath);
                Logger.Error(ex);
                responseJson = new ErrorJsonResponse().BuildErrorJson(_serviceName, ex.Message);
                ServiceFailureEvents.OnUnknownFailure(this, new UnknownFailureEventArgs { ErrorSource = _serviceName, Message = ex.Message });
            }

            return responseJson;
        }
        #endregion JavaScript requests

        #region Cleanup
        /// <summary>
        /// Once true, Dispose never touches the engine again, which makes cleanup one-time across
        /// the public Dispose, the finalizer and the failed-load path in InitCommon.
        /// </summary>
        private bool isDisposed = false;
        private void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                // Set before the engine is disposed, so an exception during engine disposal still
                // leaves the handler marked and repeated calls return at once.
                this.isDisposed = true;
                try
                {
                    if (_v8Engine != null)
                    {
                        _v8Engine.Dispose();
                        _v8Engine = null;
                    }
                }
                catch (Exception ex)
                {
                    // Errors from engine disposal are logged and not rethrown, so neither Dispose
                    // nor the finalizer throws.
                    Logger.Error("EmbeddedJavaScriptRequestHandler.Dispose() failed with exception : " + ex);
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Stops the finalizer from running later, since the engine has already been released.
            GC.SuppressFinalize(this);
        }

        ~EmbeddedJavaScriptRequestHandler()
        {
            // Runs only when Dispose() was never called, and releases the engine through the same
            // one-time path.
            this.Dispose(false);
        }
        #endregion Cleanup
    }
}
