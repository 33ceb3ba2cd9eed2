/*
 * Runs a JavaScript flow engine inside a ClearScript V8 engine and exposes the script's global EMC
 * object as C# methods that return strings. Init must run before anything else: it creates the
 * engine, executes the supplied script, registers this instance as the host object clientCallback,
 * and runs three JS snippets. Those snippets route the script's trace messages, forceDoNext
 * messages and uiUpdates messages back into Log, ForceDoNext and UiUpdate. After disposal, each
 * flow method returns a fixed JSON error string. Otherwise it checks its arguments, calls the
 * matching EMC function through the dynamic Script property, and wraps any failure in a
 * FlowControllerServiceOperationException.
 */
namespace Intuit.Dalvevik.Quaroria.WinFlowController.Implementation
{
    using System;

    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
    using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;

    using Microsoft.ClearScript.V8;

    /// <summary>
    /// The V8 engine is owned by this instance and is not created in the constructor, so every EMC
    /// call depends on a successful Init having replaced the null myV8Engine. The callback methods
    /// Log, ForceDoNext and UiUpdate are public because the script reaches them through the host
    /// object registered in Init.
    /// </summary>
    public class ClearScriptJSUXPlayerFlowController : IFuegoPlayerFlowController, IDisposable
    {
        /// <summary>
        /// Registers the trace callback in js
        /// </summary>
        private string integrationJS = "EMC.setTraceCallback(function(msg){ clientCallback.Log(msg);});";

        /// <summary>
        /// Runtime callback when ForceDoNext(...) is called
        /// </summary>
        private string doNextCallback = "EMC.subscribe(\"forceDoNext\", function(msg){clientCallback.ForceDoNext(msg);});";

        /// <summary>
        /// Runtime callback when UI updates are published
        /// </summary>
        private string uiUpdateCallback = "EMC.subscribe(\"uiUpdates\", function(msg){clientCallback.UiUpdate(msg);});";

        /// <summary>
        /// Returned as an ordinary result, not thrown, by the flow methods once myDisposed is set,
        /// so callers that parse JSON results see a status of error instead of an exception.
        /// </summary>
        private string myDisposeErrorMessage = "{\"status\":\"error\",\"message\":\"flowjo disposed\"}";

        /// <summary>
        /// reference to V8 runtime
        /// </summary>
        private V8ScriptEngine myV8Engine;

        /// <summary>
        /// Whether or not the object has been disposed.
        /// </summary>
        private bool myDisposed;

        /// <summary>
        /// The source code to loaded into flow JO.
        /// </summary>
        private string javaScript = string.Empty;

        /// <summary>
        /// Only stores the script text; the null or empty check and all engine work wait until
        /// Init, so a bad script is not reported here.
        /// </summary>
        public ClearScriptJSUXPlayerFlowController(string script)
        {
            this.javaScript = script;
        }

        /// <summary>
        /// Invoked when ClearScriptJSUXPlayerFlowController is forced to call DoNext.
        /// </summary>
        public event EventHandler ForceDoNextCallback;

        /// <summary>
        /// Invoked when the script publishes UI updates.
        /// </summary>
        public event EventHandler UiUpdateCallback;

        #region custom_port_methods implementation

        /// <summary>
        /// Steps run in a fixed order: create the engine, execute the flow script, register
        /// clientCallback, then run the three subscription snippets. The snippets call EMC, so the
        /// script must have defined it first. Any failure is thrown with code 90002 rather than
        /// reported through the result, so a returned result always has Success set to true.
        /// </summary>
        public IntializationResult Init()
        {
            var value = this.javaScript;

            // Rejects a null or empty script before any engine is created, so no V8 resources
            // exist when this throws.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("flowJoScript is null or empty");
            }

            try
            {
                // Engine construction is wrapped separately so that a V8 startup failure can be
                // told apart from a script error, although both carry code 90002.
                this.myV8Engine = new V8ScriptEngine();
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90002, "Error Initializing the V8 engine", "FlowJo", "Init", ex);
            }

            try
            {
                // The flow script runs once here and must leave a global EMC object behind. The
                // snippets below and every flow method call into it, so a script that defines no
                // EMC fails in the next block or on the first flow call.
                this.myV8Engine.Execute(value);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90002, "Failed to Load/Execute FlowJo script in V8", "FlowJo", "Init", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90002, "Failed to Load/Execute FlowJo script in V8", "FlowJo", "Init", ex);
            }

            try
            {
                // Exposes this instance to JavaScript as clientCallback. The subscribed functions
                // call its Log, ForceDoNext and UiUpdate methods whenever the script publishes
                // trace, forceDoNext or uiUpdates messages.
                this.myV8Engine.AddHostObject("clientCallback", this);
                this.myV8Engine.Execute(integrationJS);
                this.myV8Engine.Execute(doNextCallback);
                this.myV8Engine.Execute(uiUpdateCallback);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                // A script exception while registering the three callbacks is reported with the
                // same message even if the doNext or uiUpdate subscription, not the trace one, is
                // the one that failed.
                throw FlowControllerServiceOperationException.BuildException(90002, "Failed to Load Tracing callback JS", "FlowJo", "Init", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90002, "Unknown failure in registering logging callback", "FlowJo", "Init", ex);
            }            

            // Reached only if every earlier step succeeded, because each failure path throws
            // instead of returning a result with Success set to false.
            IntializationResult ret = new IntializationResult();
            ret.Success = true;

            return ret;
        }

        /// <summary>
        /// Receives trace messages from the script; they are ignored.
        /// </summary>
        /// <param name="msg">The message to log.</param>
        public void Log(string msg)
        {
        }

        /// <summary>
        /// Invokes ForceDoNextCallback
        /// </summary>
        /// <param name="msg">The string parameter to pass with the event.</param>
        public void ForceDoNext(string msg)
        {
            // Called from JavaScript through clientCallback. Handlers run while the script is
            // still inside its forceDoNext publish, and they receive the message text unchanged in
            // CallbackEventArgs.Parameter.
            this.ForceDoNextCallback(this, new CallbackEventArgs() { Parameter = msg });
        }


        /// <summary>
        /// Invokes UiUpdateCallback
        /// </summary>
        /// <param name="msg">The script object to convert and pass with the event.</param>
        public void UiUpdate(dynamic msg)
        {
            try
            {
                // The uiUpdates payload arrives as a script object, so it is turned into a string
                // by the script's own EMC.convertToString in the same engine before being handed
                // to subscribers.
                var result = this.myV8Engine.Script.EMC.convertToString(msg);
                // Raising the event sits inside the try, so an exception thrown by a subscriber is
                // also wrapped as a 90001 error attributed to UiUpdate.
                this.UiUpdateCallback(this, new CallbackEventArgs() { Parameter = result });
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                // ScriptEngineException carries ErrorDetails, which is used instead of Message as
                // the error text for script-side failures.
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "UiUpdate", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "UiUpdate", ex);
            }
        }

        #endregion custom_port_methods

        #region IFuegoPlayerFlowController implementation

        /// <summary>
        /// Disposes the flow controller.
        /// </summary>
        public void Dispose()
        {
            // The public entry always takes the disposing path, which is the only path that
            // releases the engine.
            this.Dispose(true);
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops once the engine has been released successfully.
            if (this.myDisposed)
            {
                return;
            }

            if (disposing)
            {
                try
                {
                    // The engine is null if Init was never called or failed while constructing it,
                    // and then there is nothing to release.
                    if (null != this.myV8Engine)
                    {
                        this.myV8Engine.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // If releasing the engine throws, the exception is wrapped and myDisposed
                    // stays false. A later Dispose call will therefore try again, and the flow
                    // methods keep calling the engine.
                    throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "ClearScriptJSUXPlayerFlowController", "Dispose", ex);
                }

                // Set only after a successful release. From here on the flow methods return
                // myDisposeErrorMessage instead of touching the engine.
                this.myDisposed = true;
            }
        }

        /// <summary>
        /// Passes the flow definition to FlowJo.
        /// </summary>
        /// <param name="flowDefinition">
        /// The Flow Definition represents the flow.json stream as an object.
        /// This can be from feed or from the flow program source.
        /// </param>
        /// <returns>
        /// The result serialized.
        /// </returns>
        public string SetFlowDefinition(string flowDefinition)
        {
            // The argument is checked before the disposed state, so an empty definition throws
            // even after disposal, whereas most other methods return the disposed error first.
            if (string.IsNullOrEmpty(flowDefinition))
            {
                throw new ArgumentException("flowDefinition is null or empty");
            }

            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }

            var result = string.Empty;
            try
            {
                // Goes through the dynamic Script property, so the JavaScript return value is
                // converted to string on assignment. A value that cannot convert throws and is
                // wrapped by the general catch below.
                result = this.myV8Engine.Script.EMC.setFlowDefinition(flowDefinition);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "SetFlowDefinition", ex);
            }
            catch (Exception ex)
            {
                // Non-script failures, such as calling before Init while myV8Engine is still null,
                // are wrapped with the exception's Message under the same 90001 code.
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "SetFlowDefinition", ex);
            }

            return result;
        }

        /// <summary>
        /// Validates a Flow Action.
        /// </summary>
        /// <param name="actionName">
        /// The flow action name to evaluate.
        /// </param>
        /// <returns>
        /// The result serialized.
        /// </returns>
        public string ValidateView(string actionName)
        {
            // As in SetFlowDefinition, argument validation comes before the disposed check.
            if (string.IsNullOrEmpty(actionName))
            {
                throw new ArgumentException("actionName is null or empty");
            }

            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }

            var result = string.Empty;
            try
            {
                // The action name is passed straight to the script, which decides whether the view
                // is valid and produces the serialized result.
                result = this.myV8Engine.Script.EMC.validateView(actionName);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "ValidateView", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "ValidateView", ex);
            }

            return result;
        }

        /// <summary>
        /// Starts the flow.
        /// </summary>
        /// <returns>The return of FlowJo's StartFlow method.</returns>
        public string StartFlow()
        {
            // Takes no input, so the disposed check is its only guard before calling
            // EMC.startFlow.
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.startFlow();
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "StartFlow", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "StartFlow", ex);
            }

            return result;
        }

        /// <summary>
        /// The disposed check comes first, so after disposal even an empty action name yields the
        /// error string instead of an ArgumentException.
        /// </summary>
        public string DoNext(string actionName, bool validationFlag)
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }
            else if (string.IsNullOrEmpty(actionName))
            {
                throw new ArgumentException("actionName is null or empty");
            }

            var result = string.Empty;
            try
            {
                // When validationFlag is true, the script receives true as a second argument. When
                // it is false, the second argument is omitted entirely, so the script sees a
                // one-argument call rather than an explicit false.
                if (validationFlag)
                {
                    result = this.myV8Engine.Script.EMC.doNext(actionName, true);
                }
                else
                {
                    result = this.myV8Engine.Script.EMC.doNext(actionName);
                }
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "DoNext", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "DoNext", ex);
            }

            return result;
        }

        /// <summary>
        /// Reads the value bound to bindingKey. Only the key is checked; any content or
        /// serialization rules come from the script.
        /// </summary>
        public string GetDataVal(string bindingKey)
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }
            else if (string.IsNullOrEmpty(bindingKey))
            {
                throw new ArgumentException("bindingKey is null or empty");
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.getDataVal(bindingKey);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "GetDataVal", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "GetDataVal", ex);
            }

            return result;
        }

        /// <summary>
        /// Only the key is validated; value may be null or empty and is passed to EMC.setDataVal as
        /// is.
        /// </summary>
        public string SetDataVal(string bindingKey, string value)
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }
            else if (string.IsNullOrEmpty(bindingKey))
            {
                throw new ArgumentException("bindingKey is null or empty");
            }

            var result = string.Empty;
            try
            {
                // The returned string is the script's serialized response to the write, not the
                // stored value.
                result = this.myV8Engine.Script.EMC.setDataVal(bindingKey, value);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "SetDataVal", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "SetDataVal", ex);
            }

            return result;
        }

        /// <summary>
        /// Applies no argument check at all, so a null or empty topLevelData reaches EMC.setData
        /// unchanged.
        /// </summary>
        public string SetData(string topLevelData)
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.setData(topLevelData);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "SetData", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "SetData", ex);
            }

            return result;
        }

        /// <summary>
        /// Same guard order as SetDataVal: disposed first, then a non-empty key, with value passed
        /// through unchecked.
        /// </summary>
        public string FormatDataVal(string bindingKey, string value)
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }
            else if (string.IsNullOrEmpty(bindingKey))
            {
                throw new ArgumentException("bindingKey is null or empty");
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.formatDataVal(bindingKey, value);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "FormatDataVal", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "FormatDataVal", ex);
            }

            return result;
        }

        /// <summary>
        /// The C# name differs from the script function it calls, EMC.formatRawVal. Only format
        /// must be non-empty.
        /// </summary>
        public string FormatRawValue(string format, string value)
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }
            else if (string.IsNullOrEmpty(format))
            {
                throw new ArgumentException("format is null or empty");
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.formatRawVal(format, value);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "FormatRawValue", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "FormatRawValue", ex);
            }

            return result;
        }



        /// <summary>
        /// Takes no arguments; it returns whatever serialization EMC.getSerializedDataModels
        /// produces, or the disposed error.
        /// </summary>
        public string GetSerializedDataModels()
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.getSerializedDataModels();
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "GetSerializedDataModels", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "GetSerializedDataModels", ex);
            }

            return result;
        }

        /// <summary>
        /// Sets the current data model.
        /// </summary>
        /// <param name="dataModelGuid">The Guid of the data model.</param>
        /// <returns>The result serialized.</returns>
        public string SetCurrentModel(string dataModelGuid)
        {
            // The disposed check comes before the argument check, so an empty guid after disposal
            // returns the error JSON instead of throwing.
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }
            else if (string.IsNullOrEmpty(dataModelGuid))
            {
                throw new ArgumentException("dataModelGuid is null or empty");
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.setCurrentModel(dataModelGuid);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "SetCurrentModel", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "SetCurrentModel", ex);
            }

            return result;
        }

        /// <summary>
        /// Requires a non-empty expression, unlike Evaluate, which passes its expression through
        /// without checking it.
        /// </summary>
        public string Resolve(string expression)
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }
            else if (string.IsNullOrEmpty(expression))
            {
                throw new ArgumentException("expression is null or empty");
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.resolve(expression);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "Resolve", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "Resolve", ex);
            }

            return result;
        }

        /// <summary>
        /// Same guard order as the other key and value methods. The validity result is computed
        /// entirely by EMC.validateDataVal.
        /// </summary>
        public string ValidateDataVal(string bindingKey, string value)
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }
            else if (string.IsNullOrEmpty(bindingKey))
            {
                throw new ArgumentException("bindingKey is null or empty");
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.validateDataVal(bindingKey, value);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "ValidateDataVal", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "ValidateDataVal", ex);
            }

            return result;
        }

        /// <summary>
        /// Gets the data type of the DataValue corresponding to the bindingKey
        /// </summary>
        /// <param name="bindingKey">The binding key to evaluate against.</param>
        /// <returns>The result serialized.</returns>
        public string GetDataType(string bindingKey)
        {
            // Returns the script's serialized answer for the type of the value bound to
            // bindingKey, after the usual disposed and empty-key checks.
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }
            else if (string.IsNullOrEmpty(bindingKey))
            {
                throw new ArgumentException("bindingKey is null or empty");
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.getDataType(bindingKey);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "GetDataType", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "GetDataType", ex);
            }

            return result;
        }

        /// <summary>
        /// Maps to EMC.splice. Neither collectionRef nor indexToRemove is checked here, so a null
        /// reference or a negative index reaches the script unchanged, and the script's splice
        /// decides what to do with them.
        /// </summary>
        public string SpliceMultiInput(string collectionRef, int indexToRemove)
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.splice(collectionRef, indexToRemove);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "SpliceMultiInput", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "SpliceMultiInput", ex);
            }

            return result;
        }

        /// <summary>
        /// Takes no input and only guards against disposal before asking the script for its
        /// applicability result.
        /// </summary>
        public string GetApplicability()
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.getApplicability();
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "GetApplicability", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "GetApplicability", ex);
            }

            return result;
        }

        /// <summary>
        /// Gets the version of the flow script.
        /// </summary>
        /// <returns>
        /// The result serialized.
        /// </returns>
        public string GetFuegoJSVersion()
        {
            // Maps to EMC.getVersion, so the version reported is the one the loaded script
            // declares.
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.getVersion();
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "GetFuegoJSVersion", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "GetFuegoJSVersion", ex);
            }

            return result;
        }

        /// <summary>
        /// Unlike Resolve, there is no empty check on expression, so null or empty input is handed
        /// to EMC.evaluate.
        /// </summary>
        public string Evaluate(string expression)
        {
            if(this.myDisposed)
            {
                return myDisposeErrorMessage;
            }

            var result = string.Empty;
            try
            {
                result = this.myV8Engine.Script.EMC.evaluate(expression);
            }
            catch (Microsoft.ClearScript.ScriptEngineException ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.ErrorDetails, "FlowJo", "Evaluate", ex);
            }
            catch (Exception ex)
            {
                throw FlowControllerServiceOperationException.BuildException(90001, ex.Message, "FlowJo", "Evaluate", ex);
            }

            return result;
        }

        #endregion IFuegoPlayerFlowController implementation
    }
}
