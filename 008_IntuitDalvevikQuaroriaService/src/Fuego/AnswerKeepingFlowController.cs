using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Quaroria.Service.Fuego
{
    ///<summary>
    /// The flow controller as the host hands it to the player: each answer the player sets, and each
    /// row it removes, is sent at once to the interview back end, as the player's Save sends the
    /// answers. The back end keeps them in the open return as a value typed in a form is kept: the
    /// return is marked changed, and a topic left before its end keeps its answers.
    ///</summary>
    internal sealed class AnswerKeepingFlowController : IFuegoPlayerFlowController, IDisposable
    {
        private readonly IFuegoPlayerFlowController myController;

        private readonly DataManager myAnswers;

        public AnswerKeepingFlowController(IFuegoPlayerFlowController controller, IInterviewService interviewService)
        {
            myController = controller;
            myAnswers = new DataManager(controller, interviewService);
        }

        public event EventHandler ForceDoNextCallback
        {
            add { myController.ForceDoNextCallback += value; }
            remove { myController.ForceDoNextCallback -= value; }
        }

        public event EventHandler UiUpdateCallback
        {
            add { myController.UiUpdateCallback += value; }
            remove { myController.UiUpdateCallback -= value; }
        }

        public IntializationResult Init()
        {
            return myController.Init();
        }

        public string SetFlowDefinition(string flowDefinition)
        {
            return myController.SetFlowDefinition(flowDefinition);
        }

        public string ValidateView(string actionName)
        {
            return myController.ValidateView(actionName);
        }

        public string StartFlow()
        {
            return myController.StartFlow();
        }

        public string DoNext(string actionName, bool validationFlag)
        {
            return myController.DoNext(actionName, validationFlag);
        }

        public string GetDataVal(string bindingKey)
        {
            return myController.GetDataVal(bindingKey);
        }

        public string SetDataVal(string bindingKey, string value)
        {
            return Kept(myController.SetDataVal(bindingKey, value));
        }

        public string SetData(string topLevelData)
        {
            return myController.SetData(topLevelData);
        }

        public string FormatDataVal(string bindingKey, string value)
        {
            return myController.FormatDataVal(bindingKey, value);
        }

        public string FormatRawValue(string format, string value)
        {
            return myController.FormatRawValue(format, value);
        }

        public string GetSerializedDataModels()
        {
            return myController.GetSerializedDataModels();
        }

        public string SetCurrentModel(string dataModelGuid)
        {
            return myController.SetCurrentModel(dataModelGuid);
        }

        public string Resolve(string expression)
        {
            return myController.Resolve(expression);
        }

        public string ValidateDataVal(string bindingKey, string value)
        {
            return myController.ValidateDataVal(bindingKey, value);
        }

        public string GetDataType(string bindingKey)
        {
            return myController.GetDataType(bindingKey);
        }

        public string SpliceMultiInput(string collectionRef, int indexToRemove)
        {
            return Kept(myController.SpliceMultiInput(collectionRef, indexToRemove));
        }

        public string GetApplicability()
        {
            return myController.GetApplicability();
        }

        public string GetFuegoJSVersion()
        {
            return myController.GetFuegoJSVersion();
        }

        public string Evaluate(string expression)
        {
            return myController.Evaluate(expression);
        }

        public void Dispose()
        {
            IDisposable disposable = myController as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        ///<summary>Sends the answers to be kept when the engine's reply tells the change was made; gives the reply.</summary>
        private string Kept(string reply)
        {
            if ((string)JObject.Parse(reply)["status"] == "success")
            {
                myAnswers.Save(new FlowRequest { ScreenID = string.Empty, OutCome = "dataSaveOnly" });
            }

            return reply;
        }
    }
}
