/*
 * Drives the tax-return use-case controller the way the main window does: each test publishes
 * named commands through UseCaseMeditor.CommandMediator and checks the controller,
 * TaxDataModelService, the files written under Folder and the alerts that were raised. The
 * constructor swaps the real dialog-prompt handler on both the use-case and service mediators for
 * AnswerDialog. It also installs an alert handler that records each alert and replies with
 * myAlertAnswer. Dispose closes any return still open and puts the real handlers back. xUnit
 * builds a new instance for every test, so this setup and teardown wrap each test and the fields
 * start fresh each time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.App;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Core.JSONSerializer;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Service.Authentication;
using Intuit.Dalvevik.Quaroria.Service.Fuego;
using Intuit.Dalvevik.Quaroria.Service.Interview;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview;
using Intuit.Dalvevik.Quaroria.Service.Printer;
using Intuit.Dalvevik.Quaroria.Service.Registration;
using Intuit.Dalvevik.Quaroria.Service.Reporter;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.Service.TaxPersistence;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.ViewModel;
using Intuit.Dalvevik.Tests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.UseCase.Tests
{
    /// <summary>
    /// The tax-return jobs through the controller as the main window starts it, on the services
    /// the program registers. Dialogs are answered by a handler in place of the real one, alerts
    /// through the alert service.
    /// </summary>
    public class TaxReturnTests : IDisposable
    {
        /// <summary>
        /// Publish puts this prefix in front of a short command name, so "SaveTaxReturn" becomes
        /// "Intuit.Dalvevik.Quaroria.UseCase.Commands.SaveTaxReturn".
        /// </summary>
        private const string Commands = "Intuit.Dalvevik.Quaroria.UseCase.Commands.";
        /// <summary>
        /// Named after the process id, so separate runs write to separate folders; being static,
        /// every test in one process shares it.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "TaxReturnTests-" + System.Diagnostics.Process.GetCurrentProcess().Id);
        private readonly TaxReturnUseCaseController myController;
        /// <summary>
        /// Each alert is stored as "prompt|legacy", so assertions compare against a UserPrompts
        /// text followed by "|" and a code, for example "|567810", or "|0" when no code comes with
        /// it.
        /// </summary>
        private readonly List<string> myAlerts = new List<string>();
        /// <summary>
        /// Every alert gets this answer; tests set Yes, No or Cancel to decide how a
        /// save-before-close prompt is answered.
        /// </summary>
        private DialogResult myAlertAnswer = DialogResult.OK;
        /// <summary>
        /// AnswerDialog returns this for file dialogs; setting it to Cancel stands for the user
        /// dismissing the save window.
        /// </summary>
        private DialogResult myDialogAnswer = DialogResult.OK;
        /// <summary>
        /// Kept so the very same handler can be unsubscribed here; two delegates for one static
        /// method compare equal, so the mediator can match it.
        /// </summary>
        private readonly Func<object, EventArgs, object> myRealDialogPrompt;
        /// <summary>
        /// Holds only the most recent progress event; tests check that it is Complete after an
        /// operation fails.
        /// </summary>
        private ProgressEventArgs myLastProgress;

        public TaxReturnTests()
        {
            Directory.CreateDirectory(Folder);
            // Moves the recent-returns list into Folder, so the recent-file assertions read a list
            // that only these tests write.
            TaxReturnService.Instance.ReturnsListFile = Path.Combine(Folder, "returns.xml");
            ServiceRegistration.RegisterServices();
            // Registers DiagnosticService only when nothing resolves yet; the sanitized-save test
            // needs it.
            if (Ioc.TryResolve<IDiagnosticService>() == null)
            {
                Ioc.Register<IDiagnosticService, DiagnosticService>(true);
            }
            // The save and open file dialogs (the controller's and the services') are answered OK
            // with the name put in.
            myRealDialogPrompt = (Func<object, EventArgs, object>)Delegate.CreateDelegate(typeof(Func<object, EventArgs, object>),
                typeof(ServiceRegistration).GetMethod("ShowDialogPrompt", BindingFlags.NonPublic | BindingFlags.Static));
            // If ShowDialogPrompt cannot be found by name, GetMethod returns null and
            // CreateDelegate throws before this point. File dialogs can come through either
            // mediator, so the swap is done on both.
            UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.DialogPrompt, myRealDialogPrompt);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.DialogPrompt, AnswerDialog);
            ServiceMediator.CommandMediator.Unsubscribe(ServiceRegistration.ServiceDialogPromptCommand, myRealDialogPrompt);
            ServiceMediator.CommandMediator.Subscribe(ServiceRegistration.ServiceDialogPromptCommand, AnswerDialog);
            // Caption, buttons and icon are ignored; only the prompt text and the legacy code are
            // kept.
            AlertService.Instance.RegisterAlertHandler((caption, prompt, buttons, icon, legacy) => { myAlerts.Add(prompt + "|" + legacy); return myAlertAnswer; });
            UseCaseMeditor.EventMediator.Subscribe(UseCaseEvents.EventProgress, RecordProgress);

            myController = new TaxReturnUseCaseController();
            // The interview player behind the Fuego service is WPF.
            myController.IntializeFuegoServiceDelegate = null;
            // Only after this call does the controller take the commands that the tests publish.
            myController.CreateRuntime("runtime");
        }

        public void Dispose()
        {
            // Closing takes two commands, as in the round-trip test. The flag stops the close from
            // raising a save prompt, which would otherwise be answered with whatever myAlertAnswer
            // the test left set.
            if (myController.ActiveTaxReturn != null)
            {
                Publish("CloseTaxReturn", new TaxReturnClosingEventArgs { CloseWithoutPromptingForSave = true });
                Publish("TaxReturnClosed", new TaxReturnClosedEventArgs());
            }
            myController.Dispose();
            UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.DialogPrompt, AnswerDialog);
            ServiceMediator.CommandMediator.Unsubscribe(ServiceRegistration.ServiceDialogPromptCommand, AnswerDialog);
            // Brings back the program's own dialog-prompt subscriptions that the constructor
            // removed.
            ServiceRegistration.SubscribeCommandHandlers();
            AlertService.Instance.SetDefaultAlertHandler();
            // Each test instance subscribed its own RecordProgress, so it is removed here.
            UseCaseMeditor.EventMediator.Unsubscribe(UseCaseEvents.EventProgress, RecordProgress);
        }

        private void RecordProgress(object sender, EventArgs args)
        {
            // The cast assumes every EventProgress carries ProgressEventArgs; any other type
            // throws InvalidCastException.
            myLastProgress = (ProgressEventArgs)args;
        }

        private object AnswerDialog(object sender, EventArgs args)
        {
            // Only IDialogPrompt senders get an answer; every other sender gets null.
            return sender is IDialogPrompt ? (object)myDialogAnswer : null;
        }

        private static object Publish(string command, EventArgs args)
        {
            // The sender is null; the handler's result comes back boxed, so tests compare it with
            // true, false or null.
            return UseCaseMeditor.CommandMediator.Publish(Commands + command, null, args);
        }

        private static string File(string name)
        {
            // This helper hides System.IO.File inside the class, which is why the tests write
            // System.IO.File out in full.
            return Path.Combine(Folder, name);
        }

        private void NewReturnWithValues(string first, string last)
        {
            // Creates a personal 1040 return and fills the taxpayer's first and last name on row 0
            // of INFOWKS, which leaves the return changed.
            Assert.Equal(true, Publish("NewTaxReturn", new NewTaxReturnEventArgs("F2015US1040PER", TaxReturnMode.New)));
            TaxDataModelService.Instance.SetFormFieldValue("INFOWKS", "TPFNAME", 0, first);
            TaxDataModelService.Instance.SetFormFieldValue("INFOWKS", "TPLNAME", 0, last);
            // The password nag was already offered twice (it is a WPF dialog).
            TaxContainerPersistenceService.Instance.PswdReminderCount = 2;
        }

        private object SaveAs(string fileName)
        {
            // SaveAs with a target name goes straight to that file, so no save dialog is raised
            // for it.
            return Publish("SaveTaxReturn", new SaveTaxReturnEventArgs { SaveAs = true, TargetFileName = fileName });
        }

        [Fact]
        public void NewReturnIsCreatedFromTheGroupTemplateAndAnnouncedToTheTransfer()
        {
            TaxReturnCreatedEventArgs announced = null;
            EventHandler listener = (s, e) => announced = e as TaxReturnCreatedEventArgs;
            // Subscribed before the command is published so the creation event is caught; the
            // finally removes the subscription even when the assertion fails.
            UseCaseMeditor.EventMediator.Subscribe(UseCaseEvents.TaxReturnProjectCreated, listener);
            try
            {
                object created = Publish("NewTaxReturn", new NewTaxReturnEventArgs("F2015US1040PER", TaxReturnMode.New) { TransferFilename = "Smith.tax2014" });
                Assert.Equal(true, created);
            }
            finally
            {
                UseCaseMeditor.EventMediator.Unsubscribe(UseCaseEvents.TaxReturnProjectCreated, listener);
            }

            TaxReturnProject project = myController.ActiveTaxReturn;
            Assert.Same(project, TaxDataModelService.Instance.ActiveTaxReturnProject);
            Assert.Equal("F2015US1040PER", TaxDataModelService.Instance.FederalFormsetId);
            // The transfer file name given to NewTaxReturn arrives unchanged in the creation
            // event.
            Assert.Equal("Smith.tax2014", announced.TransferFilename);
        }

        [Fact]
        public void NewReturnIsRefusedWhileRegistrationIsRequired()
        {
            // Reset in the finally, because the registration service is shared across tests.
            RegistrationService.Instance.RegistrationForced = true;
            try
            {
                Assert.Equal(false, Publish("NewTaxReturn", new NewTaxReturnEventArgs("F2015US1040PER", TaxReturnMode.New)));
            }
            finally
            {
                RegistrationService.Instance.RegistrationForced = false;
            }
            Assert.Null(myController.ActiveTaxReturn);
            // Exactly one alert is raised: the refusal.
            Assert.Single(myAlerts);
        }

        [Fact]
        public void ASavedReturnOpensAgainWithTheSameValuesAndHeadsTheRecentList()
        {
            string file = File("Smith.tax2015");
            // The quotes, comma and backslashes test that such text survives the write to the file
            // and the read back.
            NewReturnWithValues("Ann", "Smith \"Jr\", III");
            TaxDataModelService.Instance.SetFormFieldValue("INFOWKS", "NOTES", 0, @"C:\new\returns\");
            Assert.Equal(true, SaveAs(file));
            Assert.False(myController.IsTaxReturnDirty());
            IDictionary<string, string> saved = TaxDataModelService.Instance.GetFieldValues(new TaxReturnProjectContext(myController.ActiveTaxReturn));

            // The return was just saved, so Close raises no prompt and returns null;
            // ActiveTaxReturn is only cleared once TaxReturnClosed is published.
            Assert.Null(Publish("CloseTaxReturn", new TaxReturnClosingEventArgs()));
            Publish("TaxReturnClosed", new TaxReturnClosedEventArgs());
            Assert.Null(myController.ActiveTaxReturn);

            Assert.Equal(true, Publish("OpenTaxReturn", new OpenTaxReturnEventArgs(file)));
            Assert.Equal(file, myController.ActiveTaxReturn.PersistenceName);
            // The whole field dictionary must match what was saved, not only the two fields
            // checked next.
            Assert.Equal(saved, TaxDataModelService.Instance.GetFieldValues(new TaxReturnProjectContext(myController.ActiveTaxReturn)));
            Assert.Equal("Smith \"Jr\", III", TaxDataModelService.Instance.GetFormFieldValue("INFOWKS", "TPLNAME", 0));
            Assert.Equal(@"C:\new\returns\", TaxDataModelService.Instance.GetFormFieldValue("INFOWKS", "NOTES", 0));
            // The return just opened is first in the list of existing returns.
            Assert.Equal(file, TaxReturnService.Instance.ExistingReturns[0].FileName);
            Assert.Empty(myAlerts);
        }

        /// <summary>
        /// The interview's answers belong to the open return: the player's data manager, on what
        /// is made as each return is created or opened (FuegoService.Initialize), keeps an answer
        /// in that return as it is given. A topic left for another finds it again, and Close asks
        /// to save it.
        /// </summary>
        [V8Fact]
        public void TheInterviewAnswersAreKeptWithTheirReturn()
        {
            IInterviewService interview = null;
            var controllers = new List<IFuegoPlayerFlowController>();
            DataManager data = null;
            // As FuegoPlayerShell does with what FuegoService.Initialize hands it.
            Fuego.Player.Core.Fondation.Ioc.Register<IJsonSerializer>(new NewtonsoftJsonSerializer());
            // Runs each time a return is created or opened, so every return gets a fresh
            // controller; play and the checks always use the last one.
            myController.IntializeFuegoServiceDelegate = () =>
            {
                interview = FuegoServiceConfig.CreateInterviewService();
                controllers.Add(FuegoServiceConfig.CreateFlowController());
                controllers.Last().Init();
                data = new DataManager(controllers.Last(), interview);
            };
            // A topic starts as NavigationManager.StartTopic starts it, sending no data.
            Action<string> play = topic =>
            {
                controllers.Last().SetFlowDefinition(interview.GetFlowDefinition(new FlowRequest { Topic = topic, DataJson = "\"data\":{}" }, ""));
                controllers.Last().StartFlow();
            };
            // Reads data.filer.status from the flow definition JSON, which shows what the open
            // return holds.
            Func<string> filingStatus = () => (string)JObject.Parse(interview.GetFlowDefinition(new FlowRequest { Topic = "FilingStatus" }, ""))["data"]["filer"]["status"];
            string file = File("Answers.tax2015");
            try
            {
                NewReturnWithValues("Ann", "Smith");
                Assert.Equal(true, SaveAs(file));
                play("FilingStatus");
                data.SetDataValue("filer.status", "married");
                data.SetDataValue("filer.name", "Ann");
                // Sets a value and then clears it, to show that an empty answer replaces the
                // earlier one.
                data.SetDataValue("filer.name", "");
                // Leaving the topic and coming back must bring the same answers back from the
                // return.
                play("Dependents");
                play("FilingStatus");
                Assert.Equal("married", data.GetDataValue("filer.status"));
                // An answer cleared stays cleared.
                Assert.Equal(string.Empty, data.GetDataValue("filer.name") ?? string.Empty);

                // Yes answers the save prompt. The single SaveFile alert means Close saved the
                // answers into Answers.tax2015.
                myAlertAnswer = DialogResult.Yes;
                Assert.Equal(true, new FileMenu(myController).Close());
                Assert.Equal(new[] { UserPrompts.SaveFile + "|0" }, myAlerts);
                Assert.Equal(true, Publish("NewTaxReturn", new NewTaxReturnEventArgs("F2015US1040PER", TaxReturnMode.New)));
                // A new return starts with no status, so the "married" seen after reopening must
                // come from the file.
                Assert.Equal(string.Empty, filingStatus());
                Assert.Equal(true, Publish("OpenTaxReturn", new OpenTaxReturnEventArgs(file)));
                Assert.Equal("married", filingStatus());
            }
            finally
            {
                // Every controller built during the test is disposed, including those from the new
                // and reopened returns.
                controllers.ForEach(c => ((IDisposable)c).Dispose());
            }
        }

        /// <summary>
        /// PREPTIME gets the whole minutes of session time since the last save.
        /// </summary>
        [Fact]
        public void SaveCreditsTheWholeMinutesSinceTheLastSaveToPrepTime()
        {
            NewReturnWithValues("Ann", "Smith");
            // Sets the private static residual to 61 × 60000 = 3,660,000 ms (61 minutes).
            // RestartTimer makes the elapsed time near zero, so the save credits 61 whole minutes,
            // written as six digits: "000061".
            FieldInfo residual = typeof(TaxReturnUseCaseController).GetField("ResidualMilliSeconds", BindingFlags.NonPublic | BindingFlags.Static);
            residual.SetValue(null, 61L * 60000);
            PerformanceTracking.RestartTimer("Time Spent Without Save");
            Assert.Equal(true, SaveAs(File("Prep.tax2015")));
            Assert.Equal("000061", TaxDataModelService.Instance.GetFormFieldValue("FEFHDSUM", "PREPTIME", 0));
        }

        [Fact]
        public void SaveToAMissingOrReadOnlyFolderReportsTheMappedError()
        {
            NewReturnWithValues("Ann", "Smith");
            // A folder that does not exist maps to code 567810, and read-only /sys maps to 567812.
            // After both failures the return stays changed and the progress is closed.
            Assert.Equal(false, SaveAs(Path.Combine(Folder, "missing", "a.tax2015")));
            Assert.Equal(false, SaveAs("/sys/a.tax2015"));
            Assert.Equal(new[] { UserPrompts.TaxContainerSaveDirectoryNotFoundMessage + "|567810", UserPrompts.SaveReadOnlyFile + "|567812" }, myAlerts);
            Assert.True(myController.IsTaxReturnDirty());
            Assert.True(myLastProgress.Complete);
        }

        [Fact]
        public void AContainerThatGivesNoReturnKeepsTheOpenOneAndClosesTheProgress()
        {
            string file = File("Kept.tax2015");
            NewReturnWithValues("Ann", "Smith");
            Assert.Equal(true, SaveAs(file));
            TaxReturnProject open = myController.ActiveTaxReturn;
            // Swaps the controller's container service for one that returns null, so opening the
            // saved file yields no return.
            myController.taxContainerPersistenceService = new NoReturnContainer();

            Assert.Equal(false, Publish("OpenTaxReturn", new OpenTaxReturnEventArgs(file)));
            // The failed open leaves both the controller and the data model on the return that was
            // open before.
            Assert.Same(open, myController.ActiveTaxReturn);
            Assert.Same(open, TaxDataModelService.Instance.ActiveTaxReturnProject);
            Assert.True(myLastProgress.Complete);
        }

        /// <summary>
        /// A container service that reads no return from a file.
        /// </summary>
        private class NoReturnContainer : ITaxContainerPersistenceService
        {
            /// <summary>
            /// Each method does nothing and returns null, false or the stored count.
            /// </summary>
            public int PswdReminderCount { get; set; }

            public void InitializeTaxContainerPersistence() { }

            public TaxReturnProject CreateTaxReturnProject(CreateTaxReturnProjectContext context) { return null; }

            public TaxReturnProject PersistTaxReturnProject(PersistTaxReturnProjectContext context) { return null; }

            public bool AddPasswordToTaxContainerReturn(TaxReturnProject taxReturn) { return false; }

            public bool ShowPasswordDialog() { return false; }
        }

        [Fact]
        public void ADamagedFileReportsTheContainerErrorByItsName()
        {
            // Same bad content under three names: a .tax2015 file gives 102345, a "._" prefixed
            // one gives 102349, and a .txt gives 102346. The alerts come in the loop's order.
            foreach (string name in new[] { "damaged.tax2015", "._damaged.tax2015", "damaged.txt" })
            {
                System.IO.File.WriteAllText(File(name), "not a tax file");
                Assert.Equal(false, Publish("OpenTaxReturn", new OpenTaxReturnEventArgs(File(name))));
            }
            Assert.Equal(new[]
            {
                UserPrompts.CorruptTaxContainerOpenBackupFile + "|102345",
                UserPrompts.TaxContainerOpenInvalidMACResourceFile + "|102349",
                UserPrompts.CorruptTaxContainerOpenBackupFile + "|102346",
            }, myAlerts);
            Assert.Null(myController.ActiveTaxReturn);
        }

        [Fact]
        public void TheFileMenusCloseOfAChangedReturnAsksToSaveAndCancelKeepsItOpen()
        {
            FileMenu menu = new FileMenu(myController);
            NewReturnWithValues("Ann", "Smith");
            // Cancel on the save prompt leaves the return open; No then closes it without saving.
            // Both attempts raise the same SaveFile prompt.
            myAlertAnswer = DialogResult.Cancel;
            Assert.Equal(false, menu.Close());
            Assert.NotNull(myController.ActiveTaxReturn);

            myAlertAnswer = DialogResult.No;
            Assert.Equal(true, menu.Close());
            Assert.Null(myController.ActiveTaxReturn);
            Assert.Null(TaxDataModelService.Instance.ActiveTaxReturnProject);
            Assert.Equal(new[] { UserPrompts.SaveFile + "|0", UserPrompts.SaveFile + "|0" }, myAlerts);
        }

        [Fact]
        public void DeleteDropsTheFileFromTheRecentListAndTheDisk()
        {
            string file = File("Gone.tax2015");
            FileMenu menu = new FileMenu(myController);
            NewReturnWithValues("Ann", "Smith");
            Assert.Equal(true, SaveAs(file));
            // Each recent-file item carries the full path in its Tag.
            Assert.Equal(file, menu.RecentFiles.First().Tag);

            // Names the file and its formset; the command must remove both the disk file and its
            // recent entry.
            Assert.Equal(true, Publish("DeleteTaxReturn", new DeleteTaxReturnEventArgs(file, "F2015US1040PER", true)));
            Assert.False(System.IO.File.Exists(file));
            Assert.DoesNotContain(menu.RecentFiles, i => file.Equals(i.Tag));
        }

        /// <summary>
        /// The File menu's recent files, built through the menu-item proxy, follow a save and
        /// each opens its return.
        /// </summary>
        [Fact]
        public void TheRecentFilesFollowASaveAndOpenTheirReturn()
        {
            FileMenu menu = new FileMenu(myController);
            string file = File("Recent.tax2015");
            NewReturnWithValues("Ann", "Recent");
            Assert.Equal(true, SaveAs(file));
            Assert.Equal(true, menu.Close());

            System.Windows.Forms.ToolStripItem entry = menu.RecentFiles.First();
            // The item shows the base name without the extension, after a "&1 " mnemonic for its
            // position.
            Assert.Equal("&1 Recent", entry.Text);
            entry.PerformClick();
            Assert.Equal(file, myController.ActiveTaxReturn.PersistenceName);
        }

        [Fact]
        public void TheFileMenusSaveWritesTheChangedReturnToItsFile()
        {
            string file = File("Menu.tax2015");
            NewReturnWithValues("Ann", "Smith");
            Assert.Equal(true, SaveAs(file));
            TaxDataModelService.Instance.SetFormFieldValue("INFOWKS", "TPLNAME", 0, "Jones");

            // The stored values use "form:field:row" keys, so the new last name is read back from
            // the file itself.
            Assert.Equal(true, new FileMenu(myController).Save(false));
            Assert.False(myController.IsTaxReturnDirty());
            Assert.Equal("Jones", TaxContainerPersistenceService.Instance.ReadFieldValues(file, null)["INFOWKS:TPLNAME:0"]);
        }

        [Fact]
        public void PrintAndPdfGoThroughThePrintManagerWithTheReturnsValues()
        {
            NewReturnWithValues("Ann", "Smith");
            Assert.Equal(true, SaveAs(File("Smith.tax2015")));
            // Counts the spool jobs before printing, so exactly one new job is expected, whatever
            // earlier runs left there.
            int jobs = Directory.Exists(PrintManager.SpoolFolder) ? Directory.GetFiles(PrintManager.SpoolFolder).Length : 0;
            Assert.Equal(true, Publish("PrintTaxReturn", EventArgs.Empty));
            Assert.Equal(jobs + 1, Directory.GetFiles(PrintManager.SpoolFolder).Length);

            // The save window offers the return's name with .pdf; OK writes it, Cancel nothing.
            string pdf = File("Smith.pdf");
            // With the dialog answered OK, the PDF goes to the return's name with .pdf; the field
            // dump inside uses "field:row = value" lines.
            Assert.Equal(true, new FileMenu(myController).SavePdf());
            string content = System.IO.File.ReadAllText(pdf);
            Assert.StartsWith("%PDF-", content);
            Assert.Contains("TPFNAME:0 = Ann", content);
            System.IO.File.Delete(pdf);
            // With Cancel, SavePdf must write no file.
            myDialogAnswer = DialogResult.Cancel;
            new FileMenu(myController).SavePdf();
            Assert.False(System.IO.File.Exists(pdf));
        }

        [Fact]
        public void TheSanitizedSaveWritesTheOpenReturnBesideTheSavedOnes()
        {
            string file = File("Clean.tax2015");
            NewReturnWithValues("Ann", "Smith");
            Assert.Equal(true, SaveAs(file));
            Assert.Equal(true, Publish("SaveSanitizedTaxReturn", new SaveTaxReturnEventArgs { TaxReturn = myController.ActiveTaxReturn }));
            // The expected path joins Folder and the name with a backslash and fills
            // DefaultSanitizedFileName with the base name "Clean". Sanitize turns each letter into
            // X and each digit into 9, so "Smith" becomes "XXXXX"; only the key is checked here.
            string sanitized = Folder + "\\" + string.Format(UserPrompts.DefaultSanitizedFileName, "Clean") + ".diag2015";
            Assert.Contains("INFOWKS:TPLNAME:0=", System.IO.File.ReadAllText(sanitized));
        }

        /// <summary>
        /// The transfer screens are WPF (read); the search, the copy and the path check run here.
        /// </summary>
        [Fact]
        public void APriorYearFileIsFoundAndTransferredAndABadPathIsRefused()
        {
            string priorYear = Path.Combine(Folder, "prior");
            Directory.CreateDirectory(priorYear);
            // Beside last year's return: a damaged one, and a folder the scan may not read (as "My
            // Music" in a Windows user's documents): pid 1's map_files, which no user process may
            // list, nor root in a container.
            string damaged = Path.Combine(priorYear, "Damaged.tax2014");
            System.IO.File.WriteAllText(damaged, "not a tax file");
            // Runs ln and waits, so the unreadable link exists before the scan.
            System.Diagnostics.Process.Start("ln", "-s /proc/1/map_files " + Path.Combine(priorYear, "locked")).WaitForExit();
            NewReturnWithValues("Ann", "Prior");
            Assert.Equal(true, SaveAs(File("Smith.tax2015")));
            // Last year's program wrote the same values under last year's formset id.
            TaxContainerPersistenceService.Write(Path.Combine(priorYear, "Smith.tax2014"), "F2014US1040PER", TaxContainerPersistenceService.Instance.ReadFieldValues(File("Smith.tax2015"), null), null);
            // Removed in the finally, because the list of prior-year folders is shared.
            TaxReturnService.Instance.PriorYearFolders.Add(priorYear);
            try
            {
                // Only files under the prior-year folder, ordered by name. The damaged file is
                // listed too, and the unreadable link neither appears nor stops the scan.
                List<ReturnInfo> listed = new TaxReturnPresenter().TransferableReturns.Where(r => r.FileName.StartsWith(priorYear)).OrderBy(r => r.FileName).ToList();
                Assert.Equal(new[] { damaged, Path.Combine(priorYear, "Smith.tax2014") }, listed.Select(r => r.FileName));
                ReturnInfo found = listed[1];
                // The template id is read from the file, not from its extension.
                Assert.Equal("F2014US1040PER", found.TemplateId);

                Assert.Equal(true, Publish("NewTaxReturn", new NewTaxReturnEventArgs("F2015US1040PER", TaxReturnMode.New) { TransferFilename = found.FileName }));
                Assert.True(TaxReturnPresenter.TransferReturn(found.FileName, null));
                Assert.Equal("Prior", TaxDataModelService.Instance.GetFormFieldValue("INFOWKS", "TPLNAME", 0));
                Assert.False(TaxReturnPresenter.TransferReport.IsEmpty());

                TransferFilesViewModel transfer = new TransferFilesViewModel(default(ViewExecutionContext));
                transfer.PerformAutoTransfer(Path.Combine(priorYear, "Sm\u0080th.tax2014"), null);
                // Single checks that this refusal is the first alert of the test.
                Assert.Equal(string.Format(UserPrompts.TransferFailedPathContainsBadCharacters, Path.Combine(priorYear, "Sm\u0080th.tax2014")) + "|0", myAlerts.Single());

                // Transferring the damaged one shows the failure (the password check that the Transfer
                // button runs first holds a WPF window; Authenticate is checked in TaxReturnFileTests).
                transfer.PerformAutoTransfer(damaged, null);
                Assert.Equal(UserPrompts.TransferFailed + " (" + damaged + ")|0", myAlerts.Last());

                // A protected one given the wrong password (as the password prompt or the business
                // wizard hands it on) shows the same failure.
                string locked = Path.Combine(Folder, "Locked.tax2014");
                // Written with a password, so a transfer given a different password fails with the
                // same message as a damaged file.
                TaxContainerPersistenceService.Write(locked, "F2014US1040PER", new Dictionary<string, string>(), new AuthenticationCredentialsData { Password = "right" });
                transfer.PerformAutoTransfer(locked, new AuthenticationCredentialsData { Password = "wrong" });
                Assert.Equal(UserPrompts.TransferFailed + " (" + locked + ")|0", myAlerts.Last());
            }
            finally
            {
                TaxReturnService.Instance.PriorYearFolders.Remove(priorYear);
            }
        }

        /// <summary>
        /// The interview as the main window starts it on each created return
        /// (InterviewUseCaseController registers the presenter and gives it the transfer, a WPF
        /// control: a numbered name stands in for each one built).
        /// </summary>
        private InterviewPresenter StartInterviewOnEachReturn()
        {
            InterviewPresenter presenter = new InterviewPresenter();
            Ioc.Register<InterviewPresenter>(presenter);
            int built = 0;
            // Each build gets the next number, so the presenter's Content shows how many transfer
            // controls were made: "transfer 1", "transfer 2", and so on.
            presenter.TransferUserControl = () => "transfer " + ++built;
            // Hooked on the controller's TaxReturnCreated, so only returns created after this call
            // start the interview.
            myController.TaxReturnCreated += (s, e) => presenter.StartEasyStep(EasyStepMode.NORMAL_MODE);
            return presenter;
        }

        [Fact]
        public void ANewReturnStartsWithTheTransferWhich1008EndsAnd1004StartsAgain()
        {
            InterviewPresenter presenter = StartInterviewOnEachReturn();
            NewReturnWithValues("Ann", "Smith");
            Assert.Equal("transfer 1", presenter.Content);

            // Result code 1004 builds a new transfer control, and 1008 leaves the transfer for the
            // topic list, clearing Content.
            Ioc.Resolve<IInterview>().SetUserControlResultCode(1004);
            Assert.Equal("transfer 2", presenter.Content);
            Ioc.Resolve<IInterview>().SetUserControlResultCode(1008);
            Assert.Null(presenter.Content);
            Assert.Equal(new[] { "Transfer", "Transfer", "TopicList" }, presenter.Screens);

            // A return read from its file starts without the transfer.
            Assert.Equal(true, SaveAs(File("Ann.tax2015")));
            Assert.Equal(true, Publish("OpenTaxReturn", new OpenTaxReturnEventArgs(File("Ann.tax2015"))));
            // Opening the saved file shows no transfer control.
            Assert.Null(presenter.Content);
        }

        /// <summary>
        /// What the transfer control runs when it loads with a file chosen before (its view model's
        /// PerformAutoTransfer), on last year's return as the program saved it. For a W-2/1099
        /// return it moves the interview on at once; other returns go on to the progress screen,
        /// which is WPF (read).
        /// </summary>
        [Fact]
        public void TheTransferCopiesTheProgramsPriorYearFileIntoTheNewReturnAndMovesOn()
        {
            string lastYear = File("Lee.tax2014");
            // The first return is made before the interview is hooked, so only the second return
            // starts with a transfer.
            Assert.Equal(true, Publish("NewTaxReturn", new NewTaxReturnEventArgs("F2015USW21099", TaxReturnMode.Default)));
            TaxDataModelService.Instance.SetFormFieldValue("INFOWKS", "BUSNAME", 0, "Lee Books");
            TaxContainerPersistenceService.Instance.PswdReminderCount = 2;
            // Saved with a .tax2014 name, to stand in for last year's file from this program.
            Assert.Equal(true, SaveAs(lastYear));

            InterviewPresenter presenter = StartInterviewOnEachReturn();
            Assert.Equal(true, Publish("NewTaxReturn", new NewTaxReturnEventArgs("F2015USW21099", TaxReturnMode.Default)));
            // The new return starts without the business name, so the later value can only come
            // from the transfer.
            Assert.Equal(string.Empty, TaxDataModelService.Instance.GetFormFieldValue("INFOWKS", "BUSNAME", 0));
            Assert.Equal("transfer 1", presenter.Content);

            new TransferFilesViewModel(ViewExecutionContext.RunTime).PerformAutoTransfer(lastYear, null);
            Assert.Equal("Lee Books", TaxDataModelService.Instance.GetFormFieldValue("INFOWKS", "BUSNAME", 0));
            // For a W-2/1099 return the transfer moves on at once: Content clears and the last
            // screen shown is TopicList.
            Assert.Null(presenter.Content);
            Assert.Equal("TopicList", presenter.Screens.Last());
        }
    }
}
