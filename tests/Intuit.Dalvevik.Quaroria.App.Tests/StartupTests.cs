/*
 * Checks what ServiceRegistration joins: container registrations, the licence prompt driven by the
 * preferences file and PRD.INI, the dialog-prompt and alert commands, state purchases and metrics
 * events. Commands and events go through the static mediators. A test that changes shared state,
 * such as the dialog owner, the alert handler or PRD.INI, puts it back before it ends. The
 * preferences live in the per-process folder of TestEnvironment, which the constructor touches
 * before it registers services.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Quaroria.Service.Entitlement;
using Intuit.Dalvevik.Quaroria.Service.Interview;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.UseCase;
using Intuit.Dalvevik.Quaroria.UseCase.Commands;
using Intuit.Dalvevik.Quaroria.UseCase.Startup;
using Intuit.Dalvevik.Quaroria.UseCase.Startup.ViewModel;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.App.Tests
{
    public class StartupTests
    {
        /// <summary>
        /// Key under which the licence answer is stored in the preferences. An empty value counts
        /// as no answer, and accepting writes 1, which appears in the file as &gt;1&lt;.
        /// </summary>
        private const string ResponseKey = "Intuit.Dalvevik.Quaroria.UseCase.Startup.LicenseAgreementResponse";

        public StartupTests()
        {
            TestEnvironment.Init();
            ServiceRegistration.RegisterServices();
        }

        /// <summary>
        /// Counts each ShowDialog call and returns the preset Answer, so a test can see how often
        /// the prompt was shown and which Parent the handler gave it.
        /// </summary>
        private class Prompt : IDialogPrompt
        {
            public object Answer;
            public int Shown;
            public object Parent { get; set; }
            public object ShowDialog() { Shown++; return Answer; }
        }

        [Fact]
        public void RegisterServicesJoinsWhatTheUseCasesResolve()
        {
            Assert.Same(TaxDataModelService.Instance, Ioc.Resolve<ITaxDataModelService>());
            Assert.Same(EntitlementService.Instance, Ioc.Resolve<IEntitlementService>());
            Assert.NotNull(Ioc.Resolve<ITaxReturnService>());
            InterviewPresenter presenter = new InterviewPresenter();
            // Registering under the concrete type is enough for a later Resolve of the IInterview
            // interface to return the same instance.
            Ioc.Register<InterviewPresenter>(presenter);
            Assert.Same(presenter, Ioc.Resolve<IInterview>());
        }

        [Fact]
        public void LicenceIsShownUntilAcceptedAndAgainAfterACancel()
        {
            var prefs = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            // Cleared first so that an acceptance stored by an earlier test does not hide the
            // licence.
            prefs.SetString(ResponseKey, string.Empty);
            Assert.True(LicenseViewModel.IsShowLicense());

            var licence = new LicenseViewModel();
            licence.OkCommand.Execute(null);
            Assert.True(licence.UserAccepted);
            Assert.False(LicenseViewModel.IsShowLicense());
            // The acceptance is written through to the preferences file, not only kept in memory.
            Assert.Contains(">1<", File.ReadAllText(ConfigConst.WntaPreferences));

            // Cancelling after an accept clears both the view model's flag and the stored answer,
            // so the licence shows again.
            licence.CancelCommand.Execute(null);
            Assert.False(licence.UserAccepted);
            Assert.True(LicenseViewModel.IsShowLicense());
        }

        [Fact]
        public void TheProductAttributesCanTurnTheLicenceOff()
        {
            ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).SetString(ResponseKey, string.Empty);
            // PRD.INI sits beside the UseCase assembly; its shipped text is kept so the finally
            // block can restore it for other tests.
            string prd = Path.Combine(Path.GetDirectoryName(typeof(LicenseViewModel).Assembly.Location), "PRD.INI");
            string shipped = File.ReadAllText(prd);
            try
            {
                // With ShowLicenseAgreement=0 the licence stays hidden even though no answer is
                // stored.
                File.WriteAllText(prd, "[Attributes]\nShowLicenseAgreement=0\n");
                Assert.False(LicenseViewModel.IsShowLicense());
                // With no PRD.INI at all the licence is also hidden.
                File.Delete(prd);
                Assert.False(LicenseViewModel.IsShowLicense());
            }
            finally
            {
                File.WriteAllText(prd, shipped);
            }
        }

        /// <summary>
        /// Startup reads the licence dialog's answer with Convert.ToBoolean: only true goes on.
        /// </summary>
        [Fact]
        public void TheDialogPromptAnswersTheDialogsResultAndNothingCountsAsRejection()
        {
            const string key = UseCaseCommands.DialogPrompt;
            // The DialogPrompt handler answers only after SubscribeCommandHandlers has run.
            ServiceRegistration.SubscribeCommandHandlers();
            object owner = new object();
            ServiceRegistration.DialogOwner = owner;
            var accept = new Prompt { Answer = (bool?)true };
            // The prompt is passed as the sender. The handler sets its Parent to DialogOwner,
            // shows it once and returns its answer.
            Assert.True(Convert.ToBoolean(UseCaseMeditor.CommandMediator.Publish(key, accept, EventArgs.Empty)));
            Assert.Equal(1, accept.Shown);
            Assert.Same(owner, accept.Parent);

            Assert.False(Convert.ToBoolean(UseCaseMeditor.CommandMediator.Publish(key, new Prompt { Answer = (bool?)false }, EventArgs.Empty)));
            // A prompt with no answer yields a value that Convert.ToBoolean reads as false, and so
            // does a sender that is not a prompt.
            Assert.False(Convert.ToBoolean(UseCaseMeditor.CommandMediator.Publish(key, new Prompt(), EventArgs.Empty)));
            Assert.False(Convert.ToBoolean(UseCaseMeditor.CommandMediator.Publish(key, this, EventArgs.Empty)));
            // DialogOwner is static, so it is reset for later tests.
            ServiceRegistration.DialogOwner = null;
        }

        [Fact]
        public void AlertsGoThroughTheAlertServiceAndCarryTheAnswerBack()
        {
            string seen = null;
            // The handler records the prompt and the legacy error code joined by a slash, then
            // answers Yes.
            AlertService.Instance.RegisterAlertHandler((caption, prompt, buttons, icon, legacy) => { seen = prompt + "/" + legacy; return DialogResult.Yes; });
            try
            {
                var alert = new AlertEventArgs("Save?", MessageBoxButtons.YesNo) { LegacyError = 7 };
                // The publish hands back the same AlertEventArgs, with the handler's answer stored
                // in Result.
                Assert.Same(alert, UseCaseMeditor.CommandMediator.Publish(CommandConstants.CommandAlertPrompt, this, alert));
                Assert.Equal(DialogResult.Yes, alert.Result);
                Assert.Equal("Save?/7", seen);
            }
            finally
            {
                // Puts back the default handler, since AlertService.Instance is shared.
                AlertService.Instance.SetDefaultAlertHandler();
            }
        }

        [Fact]
        public void StatesOfferedForSaleStayUnpaid()
        {
            var states = new StateFulfillEventArgs { StateList = new System.Collections.Generic.List<string> { "CA" } };
            // Publishing the purchase answers false, records a request named STATE- plus the state
            // code, and leaves the state unentitled.
            Assert.Equal(false, UseCaseMeditor.CommandMediator.Publish(ServiceRegistration.PurchaseStatesCommand, this, states));
            Assert.Contains("STATE-CA", EntitlementService.Instance.PurchaseRequests);
            Assert.False(EntitlementPresenter.IsStateEntitled("CA"));
        }

        [Fact]
        public void MetricsEventsReachTheMetricsSender()
        {
            string outbox = Path.Combine(Path.GetTempPath(), "Quaroria", "outbox", "metrics.txt");
            // A fresh name for each run stops lines left in the outbox by earlier runs from
            // passing the assertion.
            string name = "AppTest" + Guid.NewGuid().ToString("N");
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null,
                new MetricsAggregatorEventArgs(name, new System.Collections.Generic.Dictionary<string, string> { { "Screen", "Home" } }));
            // The sender writes each event as its name, a tab and key=value pairs, here the name
            // then Screen=Home.
            Assert.Contains(name + "\tScreen=Home", File.ReadAllText(outbox));
        }
    }
}
