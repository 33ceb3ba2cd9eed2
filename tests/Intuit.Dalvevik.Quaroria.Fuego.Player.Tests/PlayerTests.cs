using System;
using System.Collections.Generic;
using System.IO;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Core.JSONSerializer;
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
        private static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fuego");

        private readonly string answers = Path.GetTempFileName();

        private readonly IJsonSerializer serializer = new NewtonsoftJsonSerializer();

        private readonly FileInterviewService service;

        private readonly IFuegoPlayerFlowController controller;

        private readonly DataManager data;

        public PlayerTests()
        {
            File.Delete(answers);
            service = new FileInterviewService(Path.Combine(Folder, "flows"), answers);
            // As FuegoPlayerShell does: register the serializer, init the controller, make the manager.
            Ioc.Register<IJsonSerializer>(serializer);
            controller = FlowController.Instance.GetFlowController(FlowControllersTypes.ClearScript, File.ReadAllText(Path.Combine(Folder, "flowjo.js")));
            controller.Init();
            controller.UiUpdateCallback += (s, e) => UiUpdates.Add(((CallbackEventArgs)e).Parameter);
            data = new DataManager(controller, service);
        }

        private List<string> UiUpdates { get; } = new List<string>();

        public void Dispose()
        {
            ((IDisposable)controller).Dispose();
            File.Delete(answers);
        }

        private IViewDefinition StartTopic(string topic)
        {
            var request = new FlowRequest { Topic = topic, ContextJson = "\"context\":{}", DataJson = "\"data\":{}", ScreenID = "", OutCome = "" };
            controller.SetFlowDefinition(service.GetFlowDefinition(request, request.ScreenID));
            return serializer.DeserializeInto(typeof(IViewDefinition), controller.StartFlow());
        }

        private INavigationActionResult Next(string action)
        {
            return serializer.DeserializeInto(typeof(INavigationActionResult), controller.DoNext(action, true));
        }

        [V8Fact]
        public void StartsATopicAndStepsThroughItsViews()
        {
            var view = StartTopic("FilingStatus");
            Assert.Equal("status", view.Data.GroupInfo.Id);
            Assert.Equal("Q&A", view.Data.GroupInfo.Type);
            var choice = (IChoiceAsset)serializer.DeserializeInto(typeof(IChoiceAsset), view.Data.GroupInfo.Fields.Asset.ToString());
            Assert.Equal(new[] { "single", "married", "hoh" }, choice.Choices.ConvertAll(c => c.Value));

            Assert.Contains("Page contains invalid entries", controller.DoNext("continue", true));
            Assert.True(data.SetDataValue(choice.Binding, "married").Status);
            Assert.Equal("spouse", ((IViewDefinition)serializer.DeserializeInto(typeof(IViewDefinition), controller.DoNext("continue", true))).Data.GroupInfo.Id);
            data.SetDataValue("spouse.name", "Ana");
            data.SetDataValue("spouse.ssn", "123456789");
            controller.DoNext("continue", true);
            data.SetDataValue("filer.name", "Sam");
            Assert.Equal("Sam, what did you earn?", data.Resolve("${filer.name}, what did you earn?"));
            data.SetDataValue("income.wages", "52,000");

            var end = Next("done");
            Assert.Equal("END", end.Data.Type);
            Assert.Equal("doneWithTopic", end.Data.Outcome);
            Assert.True(data.Save(new FlowRequest { Topic = "FilingStatus", ScreenID = "", OutCome = "dataSaveOnly" }));
            Assert.Contains("\"wages\": 52000", File.ReadAllText(answers));
        }

        [V8Fact]
        public void AJumpStartsTheFlowHoldingTheScreenWithTheAnswersKept()
        {
            StartTopic("Dependents");
            data.SetDataValue("dependents[0].name", "Lee");
            controller.DoNext("continue", true);
            Assert.Equal("EXTERNAL", Next("continue").Data.Type);
            Next("true");
            var jump = Next("filingStatus");
            Assert.Equal("JUMP", jump.Data.Type);

            var request = new FlowRequest { Topic = "Dependents", DataJson = "\"data\":" + data.GetSerializedDataModels(), ScreenID = jump.Data.ScreenID, OutCome = jump.Data.Outcome };
            controller.SetFlowDefinition(service.GetFlowDefinition(request, request.ScreenID));
            Assert.Equal("status", ((IViewDefinition)serializer.DeserializeInto(typeof(IViewDefinition), controller.StartFlow())).Data.GroupInfo.Id);
            Assert.Equal("Lee", data.GetDataValue("dependents[0].name"));
            Assert.Equal(string.Empty, service.GetFlowDefinition(new FlowRequest { OutCome = "doneWithTopic" }, ""));
        }

        [V8Fact]
        public void ApplicabilityChangesArePublishedToTheUi()
        {
            StartTopic("FilingStatus");
            controller.DoNext("continue", false);
            data.SetDataValue("income.wages", "0");
            data.SetDataValue("income.wages", "10");

            var applicable = data.SetDataValue("income.wages", "20");
            Assert.Equal(new[] { "{\"applicability\":{\"credits\":true}}" }, UiUpdates);
            Assert.Contains("\"credits\": true", applicable.Content);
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
            Assert.True(data.SpliceMultiInput("dependents", 1).Status);

            var summaryView = (IViewDefinition)serializer.DeserializeInto(typeof(IViewDefinition), controller.DoNext("continue", true));
            var summary = summaryView.Data.GroupInfo.Summary;
            Assert.Equal(2, summary.Asset.ModelUUIDs.Count);
            var rows = data.GetSummaryDataValues(summary.Asset.Binding, summary.Asset.ModelUUIDs, summary);
            Assert.Equal(new[] { "Lee", "7" }, rows[0]);
            Assert.Equal(new[] { "Max", "" }, rows[1]);
        }

        [Fact]
        public void TheSerializerReadsLooseJsonByKeyAndFillsModelInterfaces()
        {
            dynamic loose = serializer.DeserializeInto(null, "{\"status\":\"success\",\"data\":{\"date\":\"2015-01-31\"}}");
            Assert.Equal("2015-01-31", (string)loose["data"]["date"]);
            Assert.Null(serializer.DeserializeInto(null, ""));

            IInputAsset input = serializer.DeserializeInto(typeof(IInputAsset), "{\"id\":\"a\",\"type\":\"input\",\"binding\":\"x.y\",\"modifiers\":[{\"type\":\"input\",\"value\":\"multiline\",\"maxLines\":\"4\"}]}");
            Assert.Equal("x.y", input.Binding);
            Assert.Equal("4", input.Modifiers[0].MaxLines);
            Assert.Equal("{\"a\":\"1\"}", serializer.CreateJsonFromDictionary(new Dictionary<string, string> { { "a", "1" } }));
        }
    }
}
