using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Core.JSONSerializer;
using Intuit.Dalvevik.Quaroria.Fuego.Stubs;
using Intuit.Dalvevik.Quaroria.Service.Fuego.Player.Core;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.WinFlowController;

namespace Intuit.Dalvevik.Quaroria.Service.Fuego
{
    ///<summary>
    /// Whether the interview player can run (it needs its flow script), its topics and its back end.
    ///</summary>
    public static class FuegoServiceConfig
    {
        ///<summary>Gets or sets the folder of the flow script (flowjo.js) and the flows (flows/).</summary>
        public static string FuegoFolder { get; set; } = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "fuego");

        ///<summary>Tells whether the flow script is installed.</summary>
        public static bool IsFuegoServiceSupported()
        {
            return File.Exists(Path.Combine(FuegoFolder, "flowjo.js"));
        }

        ///<summary>Gets the topics the interview offers: one per flow definition (flows/&lt;topic&gt;.json).</summary>
        public static IList<string> Topics
        {
            get
            {
                string flows = Path.Combine(FuegoFolder, "flows");
                return Directory.Exists(flows) ? Directory.GetFiles(flows, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(t => t).ToList() : new List<string>();
            }
        }

        ///<summary>Creates the interview back end on the flows; the answers are kept in the open return.</summary>
        public static IInterviewService CreateInterviewService()
        {
            ITaxDataModelService taxData = TaxDataModelService.Instance;
            return new FileInterviewService(Path.Combine(FuegoFolder, "flows"), () => taxData.GetFormFieldValue("FUEGO", "ANSWERS", 0), answers => taxData.SetFormFieldValue("FUEGO", "ANSWERS", 0, answers));
        }

        ///<summary>Creates the flow controller (001's factory, ClearScript) on the flow script; each answer set is kept in the open return.</summary>
        public static IFuegoPlayerFlowController CreateFlowController()
        {
            IFuegoPlayerFlowController controller = FlowController.Instance.GetFlowController(FlowControllersTypes.ClearScript, File.ReadAllText(Path.Combine(FuegoFolder, "flowjo.js")));
            return new AnswerKeepingFlowController(controller, CreateInterviewService());
        }
    }

    ///<summary>
    /// Hosts the interview player.
    ///</summary>
    public interface IFuegoService
    {
        ///<summary>Starts the player for the active return.</summary>
        void Initialize();

        ///<summary>Plays a topic; returns the control the player paints its screens in.</summary>
        object Play(string topic);

        ///<summary>Saves the answers of the player.</summary>
        void Save();

        ///<summary>Stops the player.</summary>
        void Shutdown();

        ///<summary>Raised when the topic played ends, or is left back before its first screen.</summary>
        event EventHandler TopicEnded;
    }

    ///<summary>
    /// Creates the flow controller (001's factory, ClearScript) with the flow script, the interview
    /// service and the JSON serializer, and hosts 005's <see cref="FuegoPlayerShell"/>.
    ///</summary>
    public class FuegoService : IFuegoService
    {
        private static readonly FuegoService myInstance = new FuegoService();

        ///<summary>Loads the player's templates into the application, once, before any screen is painted, and
        /// hands the player its tooltip (the messages at the fields) and its help (the program's help service).</summary>
        private FuegoService()
        {
            TemplateManager.LoadDefaultTemplates();
            FuegoPlayerShell.ToolTip = new FuegoToolTip();
            FuegoPlayerShell.PONHelp = new FuegoHelp();
        }

        public event EventHandler TopicEnded = delegate { };

        ///<summary>Gets the service.</summary>
        public static FuegoService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets the player shell (null until initialized).</summary>
        public FuegoPlayerShell Shell { get; private set; }

        public void Initialize()
        {
            Shutdown();
            Shell = new FuegoPlayerShell(FuegoServiceConfig.CreateFlowController(), FuegoServiceConfig.CreateInterviewService(), new NewtonsoftJsonSerializer());
            Shell.TopicEnd += (sender, e) => TopicEnded(this, e);
            Shell.TopicEndJumBack += (sender, e) => TopicEnded(this, e);
        }

        ///<summary>Plays a topic; returns the control the player paints its screens in.</summary>
        public object Play(string topic)
        {
            if (Shell == null)
            {
                Initialize();
            }

            return Shell.Play(topic, new Dictionary<string, string>());
        }

        public void Save()
        {
            if (Shell != null)
            {
                Shell.Save();
            }
        }

        public void Shutdown()
        {
            if (Shell != null)
            {
                Shell.Dispose();
                Shell = null;
            }
        }
    }
}
