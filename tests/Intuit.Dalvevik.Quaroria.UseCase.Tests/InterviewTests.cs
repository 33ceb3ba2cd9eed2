/*
 * Tests the interview's non-WPF parts together: an InterviewPresenter registered in Ioc, an
 * InterviewViewModel that follows it, and a recording IFuegoService stub that topics are played
 * through. The constructor registers the services and then the presenter before any test builds
 * its view model. Dispose registers a null player, so one test's stub cannot reach the next.
 * Because the tests change shared Ioc registrations, parallel test runs are disabled for the
 * assembly. The last test runs the flow controller over every configured topic and checks that
 * each starts on a screen with an id.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Quaroria.App;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Core.JSONSerializer;
using Intuit.Dalvevik.Quaroria.Service.Fuego;
using Intuit.Dalvevik.Quaroria.Service.Interview;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Tests;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Intuit.Dalvevik.Quaroria.UseCase.Tests
{
    /// <summary>
    /// The interview's plain parts as InterviewUseCaseController joins them (the controller itself
    /// names WPF types and is followed by reading): the presenter it registers in Ioc, the view
    /// model that follows it, and the player service (IFuegoService) a topic is played through.
    /// </summary>
    public class InterviewTests : IDisposable
    {
        /// <summary>
        /// One presenter per test instance. The first test expects Ioc.Resolve&lt;IInterview&gt; to
        /// return this same instance once a view model exists.
        /// </summary>
        private readonly InterviewPresenter presenter = new InterviewPresenter();

        public InterviewTests()
        {
            ServiceRegistration.RegisterServices();
            // As StartServices does before the view model is made.
            Ioc.Register<InterviewPresenter>(presenter);
        }

        public void Dispose()
        {
            Ioc.Register<IFuegoService>((IFuegoService)null);
        }

        /// <summary>
        /// Records the topics played; the real player paints WPF controls, which Mono cannot load.
        /// </summary>
        private class Player : IFuegoService
        {
            /// <summary>
            /// Topics in the order Play received them.
            /// </summary>
            public readonly List<string> Played = new List<string>();
            public void Initialize() { }
            /// <summary>
            /// Returns a string as the screen, so tests can compare it with the view model's
            /// Content.
            /// </summary>
            public object Play(string topic) { Played.Add(topic); return "screen of " + topic; }
            public void Save() { }
            public void Shutdown() { }
            /// <summary>
            /// Starts as an empty delegate so EndTopic can raise the event with no null check when
            /// nothing has subscribed.
            /// </summary>
            public event EventHandler TopicEnded = delegate { };
            public void EndTopic() { TopicEnded(this, EventArgs.Empty); }
        }

        [Fact]
        public void StartRunsTheInterviewInItsModeAndStopClearsIt()
        {
            var model = new InterviewViewModel(null);
            Assert.Same(presenter, Ioc.Resolve<IInterview>());

            // Starting sets running and the given mode, and suspend followed by resume exercises
            // the pause path.
            presenter.StartEasyStep(EasyStepMode.DIRECT_MODE);
            Assert.True(presenter.IsRunning);
            Assert.Equal(EasyStepMode.DIRECT_MODE, presenter.Mode);
            presenter.SuspendEasyStep();
            Assert.True(presenter.IsSuspended);
            presenter.ResumeEasyStep();

            var player = new Player();
            Ioc.Register<IFuegoService>(player);
            model.PlayTopic("FilingStatus");
            // Clearing the interface stops the run and removes the played screen from the view
            // model.
            presenter.ClearEasyStepInterface();
            Assert.False(presenter.IsRunning);
            Assert.Null(model.Content);

            // After Release the model no longer follows the presenter, so a topic played on the
            // presenter leaves Content null.
            model.Release();
            presenter.PlayTopic("Dependents");
            Assert.Null(model.Content);
        }

        [Fact]
        public void TheInterviewGoesToTheFormsAndATopicBringsItBack()
        {
            var model = new InterviewViewModel(null);
            int toForms = 0, toInterview = 0;
            presenter.GoToFormsMode += (s, e) => toForms++;
            presenter.SwitchToInterview += (s, e) => toInterview++;

            // GoToForms raises the presenter's forms event exactly once.
            model.GoToForms();
            Assert.Equal(1, toForms);

            Ioc.Register<IFuegoService>(new Player());
            // Playing a topic while in forms brings the interview back, raising SwitchToInterview
            // once.
            model.PlayTopic("Dependents");
            Assert.Equal(1, toInterview);
        }

        [Fact]
        public void ATopicPicksPlaysInThePlayerAndShowsItsScreen()
        {
            var model = new InterviewViewModel(null);
            Assert.Equal(new[] { "Dependents", "FilingStatus" }, model.Topics);

            // Before a player is registered here, playing a topic shows nothing.
            model.PlayTopic("FilingStatus");
            Assert.Null(model.Content);

            var player = new Player();
            Ioc.Register<IFuegoService>(player);
            model.PlayTopic("FilingStatus");
            Assert.Equal(new[] { "FilingStatus" }, player.Played);
            Assert.Equal("screen of FilingStatus", model.Content);
            // The presenter also records each screen it shows.
            Assert.Equal(new[] { "FilingStatus" }, presenter.Screens);
        }

        [Fact]
        public void WhenATopicEndsTheInterviewComesBackToItsTopicList()
        {
            var model = new InterviewViewModel(null);
            var player = new Player();
            Ioc.Register<IFuegoService>(player);
            model.PlayTopic("Dependents");
            // Ending the topic clears the content and adds a TopicList screen after the topic's
            // own.
            player.EndTopic();

            Assert.Null(model.Content);
            Assert.Equal(new[] { "Dependents", "TopicList" }, presenter.Screens);
        }

        /// <summary>
        /// What FuegoService hands the player shell: the factory's flow controller on the shipped
        /// flow script and the interview service on the shipped flows; every topic the interview
        /// offers starts on its first screen.
        /// </summary>
        [V8Fact]
        public void EveryTopicTheInterviewOffersStartsInTheFlowController()
        {
            Assert.True(FuegoServiceConfig.IsFuegoServiceSupported());
            var serializer = new NewtonsoftJsonSerializer();
            var service = FuegoServiceConfig.CreateInterviewService();
            var controller = FuegoServiceConfig.CreateFlowController();
            // The controller is disposed through IDisposable in finally, even when a topic fails.
            try
            {
                controller.Init();
                foreach (string topic in FuegoServiceConfig.Topics)
                {
                    // Each topic starts from an empty screen id and outcome, so the flow begins at
                    // its first screen.
                    var request = new FlowRequest { Topic = topic, ContextJson = "\"context\":{}", DataJson = "\"data\":{}", ScreenID = "", OutCome = "" };
                    // The topic's flow definition must be loaded before StartFlow, whose JSON
                    // result is read back as a view definition.
                    controller.SetFlowDefinition(service.GetFlowDefinition(request, request.ScreenID));
                    IViewDefinition view = serializer.DeserializeInto(typeof(IViewDefinition), controller.StartFlow());
                    // The topic name is the failure message, so a failing run names the topic that
                    // had no screen id.
                    Assert.False(string.IsNullOrEmpty((string)view.Data.GroupInfo.Id), topic);
                }
            }
            finally
            {
                ((IDisposable)controller).Dispose();
            }
        }
    }
}
