/*
 * Runs flows through the player's engine without a window. Each test starts a topic by handing the
 * interview service's flow definition to the controller and calling StartFlow. It then steps with
 * DoNext and reads each JSON reply through the serializer into view, navigation or asset
 * interfaces. Answers are written through DataManager; the service stores them in a temp file on
 * Save and reads them back when a new player is made. xUnit builds a new instance per test, so
 * each test has its own engine, answers file and update list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Core.JSONSerializer;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel;
using Intuit.Dalvevik.Quaroria.Fuego.Stubs;
using Intuit.Dalvevik.Quaroria.WinFlowController;
using Intuit.Dalvevik.Tests;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Tests
{
    /// <summary>
    /// The player's plain parts as the shell joins them: the factory's flow controller running the
    /// stand-in flow script, the data manager, the serializer the shell registers and the
    /// interview service stand-in.
    /// </summary>
    public class PlayerTests : IDisposable
    {
        /// <summary>
        /// Folder under the test's base directory that holds flowjo.js and the flows folder of flow
        /// definitions.
        /// </summary>
        private static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fuego");

        /// <summary>
        /// GetTempFileName creates an empty file. The constructor deletes it at once, so the
        /// service's loader finds no file and reports no saved answers until a Save writes one.
        /// </summary>
        private readonly string answers = Path.GetTempFileName();

        private readonly IJsonSerializer serializer = new NewtonsoftJsonSerializer();

        /// <summary>
        /// Reads and writes answers through the two lambdas given in the constructor. It outlives
        /// the players made by NewPlayer, so answers saved by one player are loaded by the next.
        /// </summary>
        private readonly FileInterviewService service;

        /// <summary>
        /// Replaced by NewPlayer, so it is not readonly; the old controller is disposed before a
        /// new one is made.
        /// </summary>
        private IFuegoPlayerFlowController controller;

        private DataManager data;

        public PlayerTests()
        {
            File.Delete(answers);
            // The loader returns null when the answers file is missing, which is the state of a
            // new return.
            service = new FileInterviewService(Path.Combine(Folder, "flows"), () => File.Exists(answers) ? File.ReadAllText(answers) : null, text => File.WriteAllText(answers, text));
            // As FuegoPlayerShell does: register the serializer, init the controller, make the manager.
            Ioc.Register<IJsonSerializer>(serializer);
            // Follows the serializer's registration, as in the shell's order.
            NewPlayer();
        }

        /// <summary>
        /// A new engine, as the program makes for each return it creates or opens.
        /// </summary>
        private void NewPlayer()
        {
            // Init runs before the controller takes a flow definition. The callback collects each
            // UI update's Parameter.
            controller = FlowController.Instance.GetFlowController(FlowControllersTypes.ClearScript, File.ReadAllText(Path.Combine(Folder, "flowjo.js")));
            controller.Init();
            controller.UiUpdateCallback += (s, e) => UiUpdates.Add(((CallbackEventArgs)e).Parameter);
            // A fresh DataManager is bound to each new controller.
            data = new DataManager(controller, service);
        }

        /// <summary>
        /// Its initializer runs before the constructor body, so the list exists when NewPlayer
        /// subscribes; NewPlayer never clears it.
        /// </summary>
        private List<string> UiUpdates { get; } = new List<string>();

        public void Dispose()
        {
            ((IDisposable)controller).Dispose();
            File.Delete(answers);
        }

        private IViewDefinition StartTopic(string topic)
        {
            // ContextJson and DataJson are property fragments, not whole objects. Here they are
            // empty, as are ScreenID and OutCome; the jump test fills these to resume at a screen.
            var request = new FlowRequest { Topic = topic, ContextJson = "\"context\":{}", DataJson = "\"data\":{}", ScreenID = "", OutCome = "" };
            controller.SetFlowDefinition(service.GetFlowDefinition(request, request.ScreenID));
            // StartFlow returns the first view as JSON.
            return serializer.DeserializeInto(typeof(IViewDefinition), controller.StartFlow());
        }

        private INavigationActionResult Next(string action)
        {
            // Navigation replies carry a Data.Type such as END, JUMP or EXTERNAL.
            return serializer.DeserializeInto(typeof(INavigationActionResult), controller.DoNext(action, true));
        }

        [V8Fact]
        public void StartsATopicAndStepsThroughItsViews()
        {
            var view = StartTopic("FilingStatus");
            Assert.Equal("status", view.Data.GroupInfo.Id);
            Assert.Equal("Q&A", view.Data.GroupInfo.Type);
            // Values of the group's field asset: entry 0 holds the name input and entry 1 the
            // filing-status choice.
            var fields = view.Data.GroupInfo.Fields.Asset["values"];
            IInputAsset name = serializer.DeserializeInto(typeof(IInputAsset), fields[0]["asset"].ToString());
            var choice = (IChoiceAsset)serializer.DeserializeInto(typeof(IChoiceAsset), fields[1]["asset"].ToString());
            Assert.Equal(new[] { "single", "married", "hoh" }, choice.Choices.ConvertAll(c => c.Value));

            // Continuing before the required answers are given returns a validation message
            // instead of the next view.
            Assert.Contains("Page contains invalid entries", controller.DoNext("continue", true));
            Assert.True(data.SetDataValue(name.Binding, "Sam").Status);
            Assert.True(data.SetDataValue(choice.Binding, "married").Status);
            // Choosing married leads to the spouse screen.
            Assert.Equal("spouse", ((IViewDefinition)serializer.DeserializeInto(typeof(IViewDefinition), controller.DoNext("continue", true))).Data.GroupInfo.Id);
            data.SetDataValue("spouse.name", "Ana");
            data.SetDataValue("spouse.ssn", "123456789");
            IViewDefinition income = serializer.DeserializeInto(typeof(IViewDefinition), controller.DoNext("continue", true));
            // Resolve fills the title template with the filer's name, giving "Sam, what did you
            // earn?".
            Assert.Equal("Sam, what did you earn?", data.Resolve((string)income.Data.GroupInfo.Title.Asset["values"][0]["asset"]["value"]));
            // Given with a thousands separator; the saved answers hold the number 52000.
            data.SetDataValue("income.wages", "52,000");
            // Education ticked, as MultiSelectTemplateVM.UpdateBindingsValues writes each choice:
            // its value or null where it has one, else true or false.
            IMultiselectAsset credits = serializer.DeserializeInto(typeof(IMultiselectAsset), income.Data.GroupInfo.Fields.Asset["values"][1]["asset"].ToString());
            foreach (var credit in credits.Choices)
            {
                // Only the first choice, education, is ticked.
                bool ticked = credit == credits.Choices[0];
                Assert.True(data.SetDataValue(credit.Binding, credit.Value != null ? (ticked ? credit.Value.ToLower() : null) : ticked.ToString().ToLower()).Status);
            }

            // The done action ends the topic with the outcome doneWithTopic.
            var end = Next("done");
            Assert.Equal("END", end.Data.Type);
            Assert.Equal("doneWithTopic", end.Data.Outcome);
            // Save with the outcome dataSaveOnly stores the answers through the service into the
            // answers file.
            Assert.True(data.Save(new FlowRequest { Topic = "FilingStatus", ScreenID = "", OutCome = "dataSaveOnly" }));
            Assert.Contains("\"wages\":52000", File.ReadAllText(answers));
            Assert.Contains("\"credits\":{\"education\":true,\"energy\":false}", File.ReadAllText(answers));
        }

        [V8Fact]
        public void AJumpStartsTheFlowHoldingTheScreenWithTheAnswersKept()
        {
            StartTopic("Dependents");
            data.SetDataValue("dependents[0].name", "Lee");
            // The first continue leaves the dependents screen. The next returns an EXTERNAL step,
            // which is answered with true to reach the review.
            controller.DoNext("continue", true);
            Assert.Equal("EXTERNAL", Next("continue").Data.Type);
            IViewDefinition review = serializer.DeserializeInto(typeof(IViewDefinition), controller.DoNext("true", true));
            // As the gateway reads its actions (GatewayTemplateVM.SetActionItems); Yes keeps its answer there.
            IGatewayActions actions = serializer.DeserializeInto(typeof(IGatewayActions), review.Data.GroupInfo.Actions.ToString());
            // Setting the gateway's binding to yesAction before running that action makes the
            // reply a JUMP that carries the screen and outcome to resume at.
            Assert.True(data.SetDataValue(actions.Binding, "yesAction").Status);
            var jump = Next("yesAction");
            Assert.Equal("JUMP", jump.Data.Type);

            // Restarting passes the current answers as DataJson together with the jump's ScreenID
            // and Outcome, so the flow opens at status with Lee kept.
            var request = new FlowRequest { Topic = "Dependents", DataJson = "\"data\":" + data.GetSerializedDataModels(), ScreenID = jump.Data.ScreenID, OutCome = jump.Data.Outcome };
            controller.SetFlowDefinition(service.GetFlowDefinition(request, request.ScreenID));
            Assert.Equal("status", ((IViewDefinition)serializer.DeserializeInto(typeof(IViewDefinition), controller.StartFlow())).Data.GroupInfo.Id);
            Assert.Equal("Lee", data.GetDataValue("dependents[0].name"));
            // An outcome of doneWithTopic gets an empty definition, so no flow follows.
            Assert.Equal(string.Empty, service.GetFlowDefinition(new FlowRequest { OutCome = "doneWithTopic" }, ""));
        }

        [V8Fact]
        public void ATextShowingChangedDataIsUpdatedOnTheScreen()
        {
            StartTopic("FilingStatus");
            controller.DoNext("continue", false);
            data.SetDataValue("income.wages", "10");
            // The wages write brings no UI update. The filer-name write brings exactly one, which
            // Assert.Single checks.
            Assert.Empty(UiUpdates);
            data.SetDataValue("filer.name", "Sam");

            // As a text's view model takes the update (TextAssetBaseVM.UpdateInlines).
            var update = new CallbackEventArgs { Parameter = Assert.Single(UiUpdates) };
            // GetUpdatedText picks the new text of incomeTitle out of that update.
            Assert.Equal("Sam, what did you earn?", ViewModelHelper.GetUpdatedText("incomeTitle", update));
        }

        [V8Fact]
        public void SplicesMultiInputRowsAndReadsSummaryRowsPerModel()
        {
            var view = StartTopic("Dependents");
            data.SetDataValue("dependents[0].name", "Lee");
            data.SetDataValue("dependents[0].age", "7");
            data.SetDataValue("dependents[1].name", "Kim");
            data.SetDataValue("dependents[1].age", "12");
            data.SetDataValue("dependents[2].name", "Max");
            // Splicing index 1 removes Kim, so Max moves up and the summary lists two models.
            Assert.True(data.SpliceMultiInput("dependents", 1).Status);

            var summaryView = (IViewDefinition)serializer.DeserializeInto(typeof(IViewDefinition), controller.DoNext("continue", true));
            var summary = summaryView.Data.GroupInfo.Summary;
            Assert.Equal(2, summary.Asset.ModelUUIDs.Count);
            var rows = data.GetSummaryDataValues(summary.Asset.Binding, summary.Asset.ModelUUIDs, summary);
            Assert.Equal(new[] { "Lee", "7" }, rows[0]);
            // Rows follow the models' order. Max has no age, so that cell is empty.
            Assert.Equal(new[] { "Max", "" }, rows[1]);
        }

        [Fact]
        public void TheSerializerReadsLooseJsonByKeyAndFillsModelInterfaces()
        {
            // A null type yields loose JSON indexed by key, and an empty string yields null.
            dynamic loose = serializer.DeserializeInto(null, "{\"status\":\"success\",\"data\":{\"date\":\"2015-01-31\"}}");
            Assert.Equal("2015-01-31", (string)loose["data"]["date"]);
            Assert.Null(serializer.DeserializeInto(null, ""));

            IInputAsset input = serializer.DeserializeInto(typeof(IInputAsset), "{\"id\":\"a\",\"type\":\"input\",\"binding\":\"x.y\",\"modifiers\":[{\"type\":\"input\",\"value\":\"multiline\",\"maxLines\":\"4\"}]}");
            Assert.Equal("x.y", input.Binding);
            // Modifier fields map onto the interface, with maxLines kept as the string "4".
            Assert.Equal("4", input.Modifiers[0].MaxLines);
            // A dictionary becomes compact JSON with no spaces.
            Assert.Equal("{\"a\":\"1\"}", serializer.CreateJsonFromDictionary(new Dictionary<string, string> { { "a", "1" } }));
        }

        /// <summary>
        /// A format reply read as the player reads it (Formatter.GetFormattedValue,
        /// MultiInputFieldTemplateVM.GetColumnValueFormatted); a part-typed value is formatted too,
        /// else the formatter drops each key typed.
        /// </summary>
        [V8Fact]
        public void FormatRepliesCarryTheValueThePlayerShows()
        {
            StartTopic("FilingStatus");
            // Each reply's Content is JSON whose value property is the text shown.
            Func<SetDataValueResult, string> shown = reply => (string)((dynamic)serializer.DeserializeInto(null, reply.Content))["value"];

            // 52000 gains a thousands separator; 500 needs none.
            Assert.Equal("52,000", shown(data.FormatDataValue("income.wages", "52000")));
            Assert.Equal("500", shown(data.FormatDataValue("income.wages", "500")));
            // An incomplete SSN of four digits comes back unchanged.
            Assert.Equal("1234", shown(data.FormatDataValue("spouse.ssn", "1234")));
            // FormatRawValue formats by type name, so nine digits become groups of 3, 2 and 4.
            Assert.Equal("123-45-6789", shown(data.FormatRawValue("ssn", "123456789")));
        }

        /// <summary>
        /// A multi-input cell writes under the key MultiInputFieldTemplateVM.SetRowBindings builds
        /// from the column's binding: a row of the grid's collection. The age cell refuses a
        /// dependent over 23 with the rule's message, which Formatter._LostFocus shows at the cell
        /// (ToolTipHelper).
        /// </summary>
        [V8Fact]
        public void AMultiInputCellWritesIntoItsRowOfTheCollection()
        {
            var view = StartTopic("Dependents");
            IMultiInputAsset grid = serializer.DeserializeInto(typeof(IMultiInputAsset), view.Data.GroupInfo.Fields.Asset.ToString());
            // Builds a cell's write key. For example, a column binding dependents.name that
            // contains the grid's binding dependents gives dependents[0].name. Otherwise the
            // binding minus its last segment is the prefix.
            Func<int, string> key = column =>
            {
                string binding = ((dynamic)grid.Value.Asset.Values[column])["asset"]["binding"].ToString();
                string[] path = binding.Split('.');
                return (binding.Contains(grid.Binding) ? grid.Binding : string.Join(".", path.Take(path.Length - 1))) + "[0]." + path.Last();
            };

            Assert.True(data.SetDataValue(key(0), "Lee").Status);
            Assert.Equal("Lee", data.GetDataValue("dependents[0].name"));
            // The reply DataManager.SetDataValue reads (its failure path logs through the WPF shell).
            dynamic refused = serializer.DeserializeInto(null, controller.SetDataVal(key(1), "30"));
            // The rule refuses 30 with the status error and its own message.
            Assert.Equal("error", (string)refused["status"]);
            Assert.Equal("A dependent over 23 does not qualify", (string)refused["message"]);
            // 23 is accepted, so only ages over 23 are refused.
            Assert.True(data.SetDataValue(key(1), "23").Status);
        }

        /// <summary>
        /// After the return is opened again (a new engine on the answers kept), the summary's Add
        /// (SummaryInlineEditFieldTemplateVM.AddAction, its first action) leads to the dependents
        /// list, and the dependent added there is a row of its own.
        /// </summary>
        [V8Fact]
        public void TheSummaryAddsADependentAfterTheReturnIsOpenedAgain()
        {
            StartTopic("Dependents");
            data.SetDataValue("dependents[0].name", "Lee");
            // Saving before disposal lets the next player load Lee from the answers file.
            Assert.True(data.Save(new FlowRequest { Topic = "Dependents", ScreenID = "", OutCome = "dataSaveOnly" }));
            ((IDisposable)controller).Dispose();
            // A new engine and DataManager on the same service and answers file.
            NewPlayer();

            StartTopic("Dependents");
            var summary = ((IViewDefinition)serializer.DeserializeInto(typeof(IViewDefinition), controller.DoNext("continue", true))).Data.GroupInfo.Summary;
            // The summary's first action is Add, and its Value is the action name passed to
            // DoNext.
            IAction add = summary.Asset.Actions[0];
            Assert.Equal("Add a dependent", add.Label.Asset.Value);
            Assert.Equal("dependentsList", ((IViewDefinition)serializer.DeserializeInto(typeof(IViewDefinition), controller.DoNext(add.Value, true))).Data.GroupInfo.Id);
            data.SetDataValue("dependents[1].name", "Kim");

            summary = ((IViewDefinition)serializer.DeserializeInto(typeof(IViewDefinition), controller.DoNext("continue", true))).Data.GroupInfo.Summary;
            var rows = data.GetSummaryDataValues(summary.Asset.Binding, summary.Asset.ModelUUIDs, summary);
            // Each row's first column is the dependent's name: Lee from the saved answers and Kim
            // added now.
            Assert.Equal(new[] { "Lee", "Kim" }, rows.Select(r => r[0]));
        }
    }
}
