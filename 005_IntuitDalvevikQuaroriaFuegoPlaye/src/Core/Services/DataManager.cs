/*
 * Wraps a flow controller whose calls return JSON envelope strings, and turns those replies into
 * plain strings, typed objects or SetDataValueResult values for callers of IDataManager. Most
 * public methods check that the controller exists, call it, and pass the reply through
 * ParseResponse, which reads the status field and extracts either the error message or the data
 * field. Structured results such as data types, applicability and view definitions are
 * deserialized a second time with the IJsonSerializer resolved from Ioc. The controller keeps a
 * current model, so SetCurrentModel and GetSummaryDataValues change what later reads and resolves
 * return. DataSync and Save send the serialized data models through the interview service.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using System.Collections.Generic;
using System.Reflection;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services
{
    /// <summary>
    /// Provides the necessary services to set/get data values
    /// </summary>
    public class DataManager : IDataManager
    {
        /// <summary>
        /// Every data operation is delegated to this controller. The constructor accepts null, in
        /// which case each method that reaches the guard throws InvalidOperationException.
        /// </summary>
        IFuegoPlayerFlowController myFlowController;
        /// <summary>
        /// Only DataSync and Save use this service, to post the serialized data models.
        /// </summary>
        private IInterviewService myJobService;

        /// <summary>
        /// DataManager constructor
        /// </summary>
        /// <param name="flowController"></param>
        public DataManager(IFuegoPlayerFlowController flowController, IInterviewService jobSvc)
        {
            // Neither argument is checked for null here. A null controller shows up later at the
            // guards. A null service shows up only when DataSync or Save run, where the exception
            // is caught and logged.
            myFlowController = flowController;
            myJobService = jobSvc;
        }


        #region IDataManager Members

        public string GetDataValue(string bindingKey)
        {
            // Nearly every method opens with this guard. It throws rather than returning an empty
            // value, so callers see a missing controller as an exception.
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // resource to value
            string response = myFlowController.GetDataVal(bindingKey);
            string value = "", message = "";
            // The arguments go in declared order here, so message receives the error text and
            // value receives the data field. If the status is missing or unrecognized,
            // ParseResponse still returns true and value stays empty.
            if (!ParseResponse(response, ref message, ref value))
            {
                Logger.Instance().Error("UXDataManager::GetDataValue() failed to parse, bindingKey=" + bindingKey);
                return "";
            }

            // The data field is itself JSON, so it is deserialized again and only its value member
            // is returned as a string. A null value member gives an empty string.
            IJsonSerializer serv = Ioc.Resolve<IJsonSerializer>();
            dynamic result = serv.DeserializeInto(null, value);
            dynamic resultValue = result["value"];
            string returnValue = "";
            if (resultValue != null)
            {
                returnValue = resultValue.ToString();
            }
            return returnValue;
        }

        public IList<IList<string>> GetSummaryDataValues(string binding, List<string> models, ISummary summary)
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }
            IList<IList<string>> dvalues = new List<IList<string>>();

            // A null model list yields an empty result rather than an error.
            if (models!=null)
            {
                foreach (string model in models)
                {
                    IList<string> modelvalue = new List<string>();

                    // This switches the controller's current model directly, bypassing
                    // SetCurrentModel's parsing, so each following Resolve reads this model's
                    // data. After the loop the controller stays on the last model.
                    this.myFlowController.SetCurrentModel(model);
                    // Rows are added only when the summary has values, so a null summary returns
                    // an empty list even when models are given.
                    if (summary != null && summary.Asset != null && summary.Asset.Values != null)
                    {
                        foreach (ISummaryCollectionValue scv in summary.Asset.Values)
                        {
                            foreach (ISummaryGroupValue sgv in scv.Asset.Values)
                            {
                                // Each group value holds an expression that is resolved against
                                // the current model. A failed resolve contributes an empty string,
                                // so every row has the same length. For example, two models and
                                // two collections with three and one group values give two rows of
                                // four strings.
                                string value = Resolve(sgv.Asset.Value.Asset.Value);

                                modelvalue.Add(value);
                            }
                        }

                        dvalues.Add(modelvalue);
                    }
                }
            }
        
            return dvalues;
        }

        public SetDataValueResult SetDataValue(string bindingKey, string value)
        {
            // Status starts false and becomes true only when ParseResponse succeeds.
            SetDataValueResult result = new SetDataValueResult();
            result.Status = false;

            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            string response = myFlowController.SetDataVal(bindingKey, value);
            string message = "", data = "";
            // The locals are passed in the opposite order to the parameters, so data receives the
            // error message and message receives the data field. As a result, Content carries the
            // error text on failure and the returned data on success.
            if (!ParseResponse(response, ref data, ref message))
            {
                Logger.Instance().Error("UXDataManager::SetDataValue() failed to parse, bindingKey=" + bindingKey + ",message="+data);
                result.Status = false;
                result.Content = data;
            }
            else
            {
                result.Status = true;
                result.Content = message;
            }

            return result;
        }

        public SetDataValueResult SetData(string topLevelData)
        {
            SetDataValueResult result = new SetDataValueResult();
            result.Status = false;

            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            string response = myFlowController.SetData(topLevelData);
            string message = "", data = "";
            // The order is swapped the same way as in SetDataValue. An exception while parsing
            // gives Status false with Content set to "Unexpected parsing error".
            if (!ParseResponse(response, ref data, ref message))
            {
                Logger.Instance().Error("UXDataManager::SetData() failed to parse, message=" + data);
                result.Status = false;
                result.Content = data;
            }
            else
            {
                result.Status = true;
                result.Content = message;
            }

            return result;
        }

        public SetDataValueResult ValidateDataVal(string bindingKey, string value)
        {
            SetDataValueResult result = new SetDataValueResult();
            result.Status = false;

            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            string response = myFlowController.ValidateDataVal(bindingKey, value);
            string message = "", data = "";
            // A reply with status error gives Status false with its message as Content. Any other
            // parsable reply, including one without a status, gives Status true.
            if (!ParseResponse(response, ref data, ref message))
            {
                Logger.Instance().Error("UXDataManager::ValidateView(ActionNAme) failed to parse, bindingKey=" + bindingKey + " Value=" +value +",message="+data);
                result.Status = false;
                result.Content = data;
            }
            else
            {
                result.Status = true;
                result.Content = message;
            }

            return result;
        }

        public SetDataValueResult FormatDataValue(string bindingKey, string value)
        {
            SetDataValueResult result = new SetDataValueResult();
            result.Status = false;

            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // The controller formats the value according to the binding key's definition, and the
            // formatted text comes back through the data field.
            string response = myFlowController.FormatDataVal(bindingKey, value);
            string message = "", data = "";
            if (!ParseResponse(response, ref data, ref message))
            {
                Logger.Instance().Error("UXDataManager::FormatDataValue() failed to parse, bindingKey=" + bindingKey);
                result.Status = false;
                result.Content = data;
            }
            else
            {
                result.Status = true;
                result.Content = message;
            }

            return result;
        }

        public SetDataValueResult FormatRawValue(string format, string value)
        {
            SetDataValueResult result = new SetDataValueResult();
            result.Status = false;

            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // This works like FormatDataValue, but the controller receives a format string instead
            // of a binding key.
            string response = myFlowController.FormatRawValue(format, value);
            string message = "", data = "";
            if (!ParseResponse(response, ref data, ref message))
            {
                Logger.Instance().Error("UXDataManager::FormatRawValue() failed to parse, format=" + format);
                result.Status = false;
                result.Content = data;
            }
            else
            {
                result.Status = true;
                result.Content = message;
            }

            return result;
        }

        public bool SetCurrentModel(string model)
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // resource to value
            string response = myFlowController.SetCurrentModel(model);
            string data = "", message = "";
            // Only the success flag matters here; the parsed message and data are discarded.
            if (!ParseResponse(response, ref message, ref data))
            {
                Logger.Instance().Error("UXDataManager::SetCurrentModel() failed to parse, model=" + model);
                return false;
            }

            return true;
        }

        public IViewDefinition GetSummaryRowDetails(string actionName)
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // resource to value
            string message = myFlowController.DoNext(actionName, false);

            // The DoNext reply skips ParseResponse and is deserialized directly, so both the
            // envelope and, for views, the whole reply can be inspected.
            IJsonSerializer serv = Ioc.Resolve<IJsonSerializer>();
            dynamic result = serv.DeserializeInto(null, message);

            // This specific error reply (no data, status error, and that exact message) maps to
            // null. Any other reply falls through to the type check.
            if (result["data"] == null && (string)result["status"] == "error" && (string)result["message"] == "No previous response in stack")
            {
                return null;
            }

            // A missing data field gives a null type, so the method returns null in that case too.
            string type = result["data"] == null ? null : (string)result["data"]["type"];

            if (type == "VIEW")
            {
                // The entire reply, not just its data field, is deserialized into the view
                // definition.
                return (IViewDefinition)serv.DeserializeInto(typeof(IViewDefinition), message);
            }
            return null;
        }

        public string Resolve(string expression)
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // resource to value
            string response = myFlowController.Resolve(expression);
            string value = "", message = "";
            // On failure the expression is logged and an empty string is returned, so callers such
            // as GetSummaryDataValues cannot tell a failed resolve from an empty result.
            if (!ParseResponse(response, ref message, ref value))
            {
                Logger.Instance().Error("UXDataManager::Resolve() failed to parse, expression=" + expression);
                return "";
            }

            return value;
        }

        public string GetSerializedDataModels()
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // The data field is returned as a string. DataSync and Save treat an empty result as
            // nothing to send.
            string response = myFlowController.GetSerializedDataModels();
            string value = "", message = "";
            if (!ParseResponse(response, ref message, ref value))
            {
                Logger.Instance().Error("UXDataManager::GetSerializedDataModels() failed to parse");
                return "";
            }
            return value;
        }

        public string Evaluate(string expression)
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // resource to value
            string response = myFlowController.Evaluate(expression);
            string value = "", message = "";
            // Failure returns an empty string rather than throwing, just as Resolve does.
            if (!ParseResponse(response, ref message, ref value))
            {
                Logger.Instance().Error("UXDataManager::Evaluate() failed to parse");
                return "";
            }
            return value;
        }

        public IDataType GetDataType(string bindingKey)
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // resource to value
            string response = myFlowController.GetDataType(bindingKey);
            string value = "", message = "";
            // On a parsing failure the method returns null before any deserialization.
            if (!ParseResponse(response, ref message, ref value))
            {
                Logger.Instance().Error("UXDataManager::GetDataType() failed to parse, bindingkey=" + bindingKey);
                return null;
            }

            IDataType dataType = null;

            IJsonSerializer serv = Ioc.Resolve<IJsonSerializer>();
            // If no serializer is resolved, the error is logged and null is returned.
            if (serv != null)
            {
                dataType = (IDataType)serv.DeserializeInto(typeof(IDataType), value);
            }
            else
            {
                Logger.Instance().Error("NavigationManager->StartFlow(): Failed to find JSON serializer");
            }

            return dataType;
        }

        public SetDataValueResult DataSync(FlowRequest request)
        {
            // Status stays false unless SetData runs and succeeds. It is returned unchanged when
            // the model serialization is empty or when any exception occurs, including the guard's
            // InvalidOperationException raised inside GetSerializedDataModels.
            SetDataValueResult returnResult = new SetDataValueResult { Status = false };
            try
            {
                string serializedData = this.GetSerializedDataModels();

                if (!string.IsNullOrEmpty(serializedData))
                {
                    // DataJson becomes a bare property fragment, for example "data":{...}, with no
                    // enclosing braces. The request object is modified in place.
                    request.DataJson = "\"data\":" + serializedData;
                    // The flow configuration returned by the service goes back into the controller
                    // through SetData, and SetData's result becomes this method's return value.
                    string flowConfiguration = this.myJobService.GetFlowDefinition(request, request.ScreenID);
                    returnResult = this.SetData(flowConfiguration);
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("UXDataManager::Save() exception while trying to save");
                Logger.Instance().Error(e);
            }

            return returnResult;
        }

       

        /// <summary>
        /// returns true if we were able to parse response
        /// Response will be {"status":"success", "message":"some message", data:"some data"}
        /// </summary>
        /// <param name="responseJson"></param>
        /// <param name="message"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool ParseResponse(string responseJson, ref string message, ref string data)
        {
            // The default is true. A null or empty reply, a reply without status, or one whose
            // status is neither error nor success all count as success, with message and data left
            // as the caller passed them.
            bool retVal = true;

            try
            {
                if (null == responseJson || string.IsNullOrEmpty(responseJson))
                {
                    return retVal;
                }

                IJsonSerializer serv = Ioc.Resolve<IJsonSerializer>();
                dynamic response = serv.DeserializeInto(null, responseJson);

                #region status
                dynamic tmp = response["status"];
                if (tmp == null)
                {
                    return retVal;
                }

                string status = tmp.ToString();
                switch (status)
                {
                    // Error replies set only message; data keeps its incoming value.
                    case "error":
                        {
                            retVal = false;
                            // getting error message
                            tmp = response["message"];
                            if (tmp != null)
                            {
                                message = tmp.ToString();
                            }

                            break;
                        }
                    // Success replies set only data from the data field; message keeps its
                    // incoming value.
                    case "success":
                        {
                            retVal = true;

                            // attempting to get return value
                            tmp = response["data"];
                            if (tmp != null)
                            {
                                data = tmp.ToString();
                            }

                            break;
                        }
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Any exception thrown while resolving the serializer or reading the reply becomes
                // a false return with a fixed message and empty data. Callers then log and fall
                // back instead of throwing.
                retVal = false;
                message = "Unexpected parsing error";
                data = "";
                Logger.Instance().Error("UXDataManager::ParseResponse() exception while trying to parse response");
                Logger.Instance().Error(ex);
            }

            return retVal;
        }

        public object GetApplicability()
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // resource to value
            string response = myFlowController.GetApplicability();
            string value = "", message = "";
            if (!ParseResponse(response, ref message, ref value))
            {
                Logger.Instance().Error("UXDataManager::GetApplicability() failed to parse");
                return null;
            }

            // The data field is deserialized with no target type, so the caller gets the
            // serializer's generic object. Null is returned on a parse failure or when no
            // serializer is resolved.
            IJsonSerializer serv = Ioc.Resolve<IJsonSerializer>();
            if (serv != null)
            {
                return serv.DeserializeInto(null, value);
            }
            else
            {
                Logger.Instance().Error("DataManager->GetApplicability(): Failed to find JSON serializer");
            }
            return null;
        }

        public SetDataValueResult SpliceMultiInput(string collectionRef, int indexToRemove)
        {
            SetDataValueResult result = new SetDataValueResult();
            result.Status = false;

            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            string response = myFlowController.SpliceMultiInput(collectionRef, indexToRemove);
            string message = "", data = "";
            // The order is swapped the same way as in SetDataValue, so Content is the error text
            // on failure and the returned data on success.
            if (!ParseResponse(response, ref data, ref message))
            {
                Logger.Instance().Error("UXDataManager::SpliceMultiInput() failed to parse, collectionRef=" + collectionRef + " indexToRemove=" + indexToRemove);
                result.Status = false;
                result.Content = data;
            }
            else
            {
                result.Status = true;
                result.Content = message;
            }

            return result;
        }
        
    

        public object GetFuegoJSVersion()
        {
            if (myFlowController == null)
            {
                throw new InvalidOperationException("IUXPlayerFlowController is not available");
            }

            // get the fuegojs version
            string response = myFlowController.GetFuegoJSVersion();
            string value = "", message = "";
            // The data field is returned as a string. A reply with status error returns null.
            if (!ParseResponse(response, ref message, ref value))
            {
                Logger.Instance().Error("UXDataManager::GetApplicability() failed to parse");
                return null;
            }
            return value;
        }

        /// <summary>
        /// Save interview without leaving the page
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public bool Save(FlowRequest request)
        {
            try
            {
                string serializedData = this.GetSerializedDataModels();

                // When serialization yields nothing, no request is sent and the method still
                // returns true.
                if (!string.IsNullOrEmpty(serializedData))
                {
                    request.DataJson = "\"data\":" + serializedData;
                    // The service's reply is discarded, so only an exception makes Save return
                    // false.
                    myJobService.GetFlowDefinition(request, request.ScreenID);
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Instance().Error("DataManager::Save() exception while trying to save");
                Logger.Instance().Error(e);
            }

            return false;
        }

        /// <summary>
        /// This method does not use the controller, so it works even when the controller is null.
        /// </summary>
        public object GetUXPlayerVersion()
        {
            try
            {
                // A System.Version is returned boxed as object, while the fallback below is an
                // empty string, so callers may receive either type.
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                return version;
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Cannot extract version number for uxPlayer" + e);
            }

            return string.Empty;
        }

        #endregion
    }
}
