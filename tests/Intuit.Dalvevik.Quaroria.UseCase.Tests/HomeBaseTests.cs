/*
 * Exercises the home base's view models against the services that ServiceRegistration registers,
 * without running their controller or WPF views. Each test gets a fresh instance. The constructor
 * makes a unique temp folder and registers the services. It also subscribes Record to the
 * new-return and open-return commands and installs an alert handler that logs each prompt and
 * answers with myAnswer. Dispose removes those subscriptions and the handler. Tests drive
 * view-model commands, then check the commands recorded through Published, the views gathered by
 * Navigation and the logged alerts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.App;
using Intuit.Dalvevik.Quaroria.Service.Authentication;
using Intuit.Dalvevik.Quaroria.Service.CloudStore;
using Intuit.Dalvevik.Quaroria.Service.Import;
using Intuit.Dalvevik.Quaroria.Service.Import.QuickBooks;
using Intuit.Dalvevik.Quaroria.Service.Registration;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.Service.TaxPersistence;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.UseCase.Tests
{
    /// <summary>
    /// The home base's plain view models on the services the program registers. The controller
    /// (HomeBaseUseCaseController) and the user controls are WPF and are not run here; the tests
    /// answer alerts through the alert service and record the commands and navigation requests
    /// the view models raise.
    /// </summary>
    public class HomeBaseTests : IDisposable
    {
        /// <summary>
        /// Command names the mediator routes by. Record is subscribed under both, so new-return and
        /// open-return requests land in myCommands in the order they were raised.
        /// </summary>
        private const string NewTaxReturn = "Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn";
        private const string OpenTaxReturn = "Intuit.Dalvevik.Quaroria.UseCase.Commands.OpenTaxReturn";

        /// <summary>
        /// A per-instance folder under the temp path. The Guid in "N" format (32 hex digits, no
        /// dashes) keeps separate runs from sharing files.
        /// </summary>
        private readonly string myFolder = Path.Combine(Path.GetTempPath(), "HomeBaseTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Each entry pairs the sender with the event args of one mediated command, in arrival
        /// order.
        /// </summary>
        private readonly List<Tuple<object, EventArgs>> myCommands = new List<Tuple<object, EventArgs>>();
        /// <summary>
        /// Prompt text of every alert shown, in order. Tests read Single or Last to check which
        /// message appeared.
        /// </summary>
        private readonly List<string> myAlerts = new List<string>();
        /// <summary>
        /// The answer the alert handler returns. Tests set it before the action that raises the
        /// alert, for example Yes to go on with a registration that has missing fields.
        /// </summary>
        private DialogResult myAnswer = DialogResult.OK;

        public HomeBaseTests()
        {
            Directory.CreateDirectory(myFolder);
            // Services are registered before any view model is built, because the view models
            // resolve them through Ioc.
            ServiceRegistration.RegisterServices();
            // Registered by startup (LifeCycleUseCaseController), which cannot run under Mono.
            Ioc.Register<ICloudStoreService>(new CloudStoreService());
            // Subscribed per instance and removed again in Dispose, so a finished test's Record
            // does not keep collecting commands raised by later tests.
            UseCaseMeditor.CommandMediator.Subscribe(NewTaxReturn, Record);
            UseCaseMeditor.CommandMediator.Subscribe(OpenTaxReturn, Record);
            // The lambda captures this instance, so each alert is logged instead of showing a
            // dialog. It is answered with whatever myAnswer holds at the moment it fires.
            AlertService.Instance.RegisterAlertHandler((caption, prompt, buttons, icon, legacyError) => { myAlerts.Add(prompt); return myAnswer; });
            // Points the desktop connector at a folder beside the test binaries, where the wizard
            // tests expect a single sample company file. The no-program test overrides this with a
            // folder it never creates.
            QBDesktopConnector.CompanyFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuickBooks");
        }

        public void Dispose()
        {
            // Passing the same method group takes this instance's handlers off the mediator, and
            // SetDefaultAlertHandler puts back the default alert handler.
            UseCaseMeditor.CommandMediator.Unsubscribe(NewTaxReturn, Record);
            UseCaseMeditor.CommandMediator.Unsubscribe(OpenTaxReturn, Record);
            AlertService.Instance.SetDefaultAlertHandler();
        }

        /// <summary>
        /// Mediator callback that only records the command. It returns null as the command's
        /// result.
        /// </summary>
        private object Record(object sender, EventArgs args)
        {
            myCommands.Add(Tuple.Create(sender, args));
            return null;
        }

        /// <summary>
        /// Returns the one command of type T that this sender raised. Single throws if there is
        /// none or more than one, so a missing or duplicated command fails the test.
        /// </summary>
        private T Published<T>(object sender) where T : EventArgs
        {
            return myCommands.Where(c => c.Item1 == sender).Select(c => c.Item2).OfType<T>().Single();
        }

        /// <summary>
        /// Hooks the view model's navigation event and returns the live list, so later navigation
        /// requests are appended in order. Call it before the actions being checked.
        /// </summary>
        private static List<TRMView> Navigation(TaxReturnManagerBaseViewModel viewModel)
        {
            List<TRMView> views = new List<TRMView>();
            viewModel.ActivateTRMViewEvent += (sender, e) => views.Add(e.NewView);
            return views;
        }

        /// <summary>
        /// Writes the text to a file in the temp folder, replacing any file of that name, and
        /// returns the full path.
        /// </summary>
        private string NewFile(string name, string text)
        {
            string path = Path.Combine(myFolder, name);
            File.WriteAllText(path, text);
            return path;
        }

        #region The return list

        [Fact]
        public void ReturnListListsTheServicesReturnsOpensTheSelectedOneAndStartsANewOne()
        {
            // Keeps this test's return list in its own file inside the test folder, apart from
            // other tests.
            TaxReturnService.Instance.ReturnsListFile = Path.Combine(myFolder, "returns.xml");
            string older = NewFile("older.tax2015", "");
            string newer = NewFile("newer.tax2015", "");
            TaxReturnService.Instance.AddReturn(older, "F2015US1040PER");
            // A return whose file is never written. The expected list below holds only the two
            // files that exist, so the view model leaves this one out.
            TaxReturnService.Instance.AddReturn(Path.Combine(myFolder, "gone.tax2015"), "F2015US1040PER");
            TaxReturnService.Instance.AddReturn(newer, "F2015US1040PER");

            // The list's own constructor also builds the WPF delete dialog's factory; the
            // injecting one leaves it out.
            FileListViewModel list = new FileListViewModel(new TaxReturnPresenter(), null, Ioc.Resolve<ICloudStoreService>());
            // Attached before Initialize so that any navigation during initialization is captured
            // too.
            List<TRMView> views = Navigation(list);
            list.Initialize();

            // The order is the reverse of adding: newer was added last and is listed first, and
            // the missing file is dropped.
            Assert.Equal(new[] { newer, older }, list.SavedReturns.Select(r => r.FullFileName));
            Assert.True(list.ContainsExistingReturns);
            // The first row starts selected, and that selection is what the Enter key acts on
            // next.
            Assert.Same(list.SavedReturns[0], list.SelectedReturn);

            // Enter opens the selected first row, then ContinueReturnCommand opens the row passed
            // as its parameter. The two open requests are recorded in that order.
            list.EnterKeyCommand.Execute(null);
            list.ContinueReturnCommand.Execute(list.SavedReturns[1]);
            Assert.Equal(new[] { newer, older }, myCommands.Select(c => ((OpenTaxReturnEventArgs)c.Item2).FileName));
            Assert.All(myCommands, c => Assert.Equal(TaxReturnMode.Default, ((OpenTaxReturnEventArgs)c.Item2).Mode));

            // The configuration shows group selection before a new return.
            list.StartNewReturnCommand.Execute(null);
            // Joins the text form of each requested view. Exactly one navigation, to group
            // selection, is expected.
            Assert.Equal("GroupSelect", string.Join(",", views));
        }

        [Fact]
        public void ReturnListWithoutReturnsShowsThePlaceholderAndEnterStartsANewReturn()
        {
            // No return is added to this list file in this test, so the list is expected to show
            // only its placeholder.
            TaxReturnService.Instance.ReturnsListFile = Path.Combine(myFolder, "none.xml");
            FileListViewModel list = new FileListViewModel(new TaxReturnPresenter(), null, Ioc.Resolve<ICloudStoreService>());
            List<TRMView> views = Navigation(list);
            list.Initialize();

            Assert.False(list.ContainsExistingReturns);
            // Even without returns, SavedReturns holds exactly one row, and that row reports
            // IsEmpty.
            Assert.True(list.SavedReturns.Single().IsEmpty());

            // Enter on the placeholder row opens nothing and starts a new return.
            list.EnterKeyCommand.Execute(null);
            // Enter on the placeholder sends no open request to the mediator.
            Assert.Empty(myCommands);
            Assert.Equal("GroupSelect", string.Join(",", views));
        }

        #endregion

        #region Group selection, W-2/1099

        [Fact]
        public void PersonalGroupSelectionStartsA1040OrLeadsToTheW21099Panel()
        {
            GroupSelectionViewModel groups = new GroupSelectionViewModel();
            List<TRMView> views = Navigation(groups);

            // With the default return type, continuing publishes exactly one new-return command
            // from this view model, in New mode.
            groups.NavigateFromReturnTypeSelectView.Execute(null);
            NewTaxReturnEventArgs created = Published<NewTaxReturnEventArgs>(groups);
            Assert.Equal("F2015US1040PER", created.TaxReturnTemplate);
            Assert.Equal(TaxReturnMode.New, created.Mode);

            // Choosing W21099 makes the same command navigate instead. The single expected view
            // also shows that the first Execute navigated nowhere.
            groups.ReturnTypeSelection = Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.Personal.ReturnType.W21099;
            groups.NavigateFromReturnTypeSelectView.Execute(null);
            Assert.Equal("PrepareW21099", string.Join(",", views));
        }

        [Fact]
        public void W21099PanelStartsAW21099ReturnOrGoesBackToTheList()
        {
            W21099ViewModel panel = new W21099ViewModel();
            List<TRMView> views = Navigation(panel);

            // The desktop choice starts a return in Default mode, unlike group selection, which
            // uses New mode.
            panel.NavigateToDesktopView.Execute(null);
            NewTaxReturnEventArgs created = Published<NewTaxReturnEventArgs>(panel);
            Assert.Equal("F2015USW21099", created.TaxReturnTemplate);
            Assert.Equal(TaxReturnMode.Default, created.Mode);

            // The online choice only navigates back to the Normal view.
            panel.NavigateToOnlineView.Execute(null);
            Assert.Equal("Normal", string.Join(",", views));
        }

        #endregion

        #region Registration

        /// <summary>
        /// Stops the submit where it hands the stored data to the submit thread, whose callback
        /// needs the WPF dispatcher.
        /// </summary>
        private class StoppedSmallBizRegistration : RegistrationSmallBizViewModel
        {
            /// <summary>
            /// Passes null to the base constructor, as the individual registration test does too.
            /// </summary>
            public StoppedSmallBizRegistration() : base(null)
            {
            }

            /// <summary>
            /// Runs the real store so the presenter's user data is filled, then throws to end the
            /// submit command before it hands the data to the submit thread.
            /// </summary>
            internal override void StoreRegData()
            {
                base.StoreRegData();
                throw new OperationCanceledException("submitting");
            }
        }

        [Fact]
        public void RegistrationWithMissingFieldsIsSubmittedOnYesThroughTheRegistrationService()
        {
            // Only some fields are filled, so submitting raises the reminder alert. Answering Yes
            // lets the submit go on to store the data.
            StoppedSmallBizRegistration registration = new StoppedSmallBizRegistration();
            registration.RegPersonalData.FirstName = "Ann";
            registration.RegPersonalData.LastName = "Lee";
            registration.RegPersonalData.Email = "ann@example.com";
            registration.RegSmallBizData.BusinessName = "Lee Books";
            myAnswer = DialogResult.Yes;

            Assert.Throws<OperationCanceledException>(() => registration.SubmitRegistrationCommand.Execute(null));
            Assert.Equal(Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Properties.Resources.RegistrationReminder, myAlerts.Single());
            RegistrationUserData data = registration.mRegPresenter.RegUserData;
            // The entered values are expected to be copied into the presenter's user data
            // unchanged and in the same fields.
            Assert.Equal(new[] { "Ann", "Lee", "ann@example.com", "Lee Books" }, new[] { data.FirstNameValue, data.LastNameValue, data.EmailAddressValue, data.BusinessNameValue });

            // What the submit thread then runs.
            RegistrationServer.Instance.RegistrationsFile = Path.Combine(myFolder, "registrations.txt");
            // Stays null if the callback never runs; xUnit's Assert.True on a bool? fails on null,
            // so a missing callback fails the test.
            bool? succeeded = null;
            // The callback reports success and error separately. Only success without error
            // counts.
            registration.mRegPresenter.Submit((success, error) => succeeded = success && !error, data);
            Assert.True(succeeded);
            Assert.Contains("ann@example.com", File.ReadAllText(RegistrationServer.Instance.RegistrationsFile));
        }

        [Fact]
        public void RegistrationStaysOnTheFormOnNoOrABadEmailAddress()
        {
            // Answering No to the reminder keeps the form submittable and stores nothing: the
            // presenter's last name stays null although the form has one.
            RegistrationIndividualViewModel registration = new RegistrationIndividualViewModel(null);
            registration.RegPersonalData.LastName = "Lee";
            myAnswer = DialogResult.No;
            registration.ExecuteSubmitRegistration();
            Assert.True(registration.CanSubmit);
            Assert.Null(registration.mRegPresenter.RegUserData.LastNameValue);

            // A malformed address gives the email-format alert and again leaves the form
            // submittable. Last is used because earlier alerts stay in the list.
            registration.RegPersonalData.Email = "ann@";
            myAnswer = DialogResult.OK;
            registration.ExecuteSubmitRegistration();
            Assert.Equal(Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Properties.Resources.RegistrationEmailFormat, myAlerts.Last());
            Assert.True(registration.CanSubmit);
        }

        #endregion

        #region The small-business wizard

        [Fact]
        public void SmallBizWizardImportsTheSampleCompanyAndStartsAReturnOfItsEntityType()
        {
            // The view models do not set the connector themselves, so the test sets the desktop
            // one before the wizard starts.
            IImportService import = Ioc.Resolve<IImportService>();
            // What the controller does when it shows StartLeadByQB.
            import.QBConnector = QBConnectorFactory.CreateConnector(ConnectorType.Desktop);
            // One list shared by all wizard steps, so the expected sequence checks the order
            // across view models.
            List<TRMView> views = new List<TRMView>();

            ConfirmSmallBizNewUserViewModel newUser = new ConfirmSmallBizNewUserViewModel();
            newUser.ActivateTRMViewEvent += (s, e) => views.Add(e.NewView);
            newUser.ContinueCommand.Execute(null);
            DoYouUseQBViewModel useQB = new DoYouUseQBViewModel();
            useQB.ActivateTRMViewEvent += (s, e) => views.Add(e.NewView);
            useQB.ContinueCommand.Execute(null);
            DoYouWantToImportBizInfoViewModel importInfo = new DoYouWantToImportBizInfoViewModel();
            importInfo.ActivateTRMViewEvent += (s, e) => views.Add(e.NewView);
            importInfo.ContinueCommand.Execute(null);

            SelectQBFileViewModel select = new SelectQBFileViewModel();
            select.ActivateTRMViewEvent += (s, e) => views.Add(e.NewView);
            // The sample folder holds one company file, so the select step reports a single file
            // found and selects it.
            Assert.True(select.IsSingleQBFileFound);
            Assert.Equal("HarborLight.QBW", select.SelectedCompanyFile.FileName);
            // Continuing loads the company's info into the shared import context. The connection
            // is expected to be closed again afterwards.
            select.ContinueCommand.Execute(null);
            Assert.Equal("Harbor Light Partners", import.LeadByQBContext.SelectedCompanyInfo.CompanyName);
            Assert.False(import.QBConnector.IsConnectionOpen);

            // Built after the select step, it reads the company name and entity type from the
            // shared import context.
            ConfirmEntityTypeViewModel confirm = new ConfirmEntityTypeViewModel();
            Assert.Equal("Harbor Light Partners", confirm.QBCompanyName);
            Assert.Equal("a Partnership", confirm.QBEntityType);
            confirm.ContinueCommand.Execute(null);

            // Four views: the confirm step publishes a command instead of navigating, so the
            // sequence ends at ConfirmEntityType.
            Assert.Equal("StartLeadByQB,ImportBizInfo,OneQBFileFound,ConfirmEntityType", string.Join(",", views));
            NewTaxReturnEventArgs created = Published<NewTaxReturnEventArgs>(confirm);
            // A partnership company is expected to map to this template in Ctor mode. The context
            // is also flagged to import business info.
            Assert.Equal("F2015US1065", created.TaxReturnTemplate);
            Assert.Equal(TaxReturnMode.Ctor, created.Mode);
            Assert.True(import.LeadByQBContext.ImportBizInfoFromQB);
            // The whole successful wizard path raises no alert.
            Assert.Empty(myAlerts);
        }

        [Fact]
        public void ImportWithoutTheAccountingProgramAlertsAndStays()
        {
            // This folder is never created, so the connector made next finds no program. The
            // folder must be set before the connector is created.
            QBDesktopConnector.CompanyFolder = Path.Combine(myFolder, "NoQuickBooks");
            Ioc.Resolve<IImportService>().QBConnector = QBConnectorFactory.CreateConnector(ConnectorType.Desktop);
            DoYouWantToImportBizInfoViewModel importInfo = new DoYouWantToImportBizInfoViewModel();
            List<TRMView> views = Navigation(importInfo);

            importInfo.ContinueCommand.Execute(null);

            // Continue neither navigates nor sets ImportBizInfo. The single alert says the program
            // can't be found.
            Assert.Empty(views);
            Assert.False(importInfo.ImportBizInfo);
            Assert.Contains("can't find QuickBooks", myAlerts.Single());
        }

        /// <summary>
        /// Browse strategy stub that ignores the start folder and returns whatever path the test
        /// has put in File.
        /// </summary>
        private class ChosenFile : BrowseAndSelectFile
        {
            public string File;

            public string GetUserSelectedFile(string startWith)
            {
                return File;
            }
        }

        [Fact]
        public void NoQBFileFoundTakesOnlyABrowsedCompanyFileOfASupportedForm()
        {
            IImportService import = Ioc.Resolve<IImportService>();
            import.QBConnector = QBConnectorFactory.CreateConnector(ConnectorType.Desktop);
            NoQBFileFoundViewModel noFile = new NoQBFileFoundViewModel();
            List<TRMView> views = Navigation(noFile);
            // ErrorReported is a static event, so the handler is removed in finally even when an
            // assertion fails, and it does not leak into other tests.
            ChosenFile chosen = new ChosenFile();
            noFile.BrowseAndSelectFileStrategy = chosen;
            List<string> errors = new List<string>();
            EventHandler<ImportErrorEventArgs> onError = (s, e) => errors.Add(e.Message);
            QBImportUtil.ErrorReported += onError;
            try
            {
                // A file without the company-file extension is refused on browse. One error is
                // reported and the name shown goes back to the no-file text.
                chosen.File = NewFile("books.txt", "CompanyName=Lee Books");
                noFile.BrowseFilesCommand.Execute(null);
                Assert.Equal(NoQBFileFoundViewModel.NoFileChosenText, noFile.QBFileName);
                Assert.Single(errors);

                // Continuing with no file chosen gives one alert and goes nowhere.
                noFile.ContinueCommand.Execute(null);
                Assert.Contains("Please select a QuickBooks file", myAlerts.Single());

                // A company file whose tax form can't be imported passes browse but is refused on
                // Continue, with an alert and no navigation.
                chosen.File = NewFile("Personal.QBW", "CompanyName=Lee Household\nTaxForm=Form 1040");
                noFile.BrowseFilesCommand.Execute(null);
                noFile.ContinueCommand.Execute(null);
                Assert.Contains("tax form that we can't import", myAlerts.Last());
                Assert.Empty(views);

                // The sample file in the configured folder passes both steps, and the wizard moves
                // on to ConfirmEntityType.
                chosen.File = Path.Combine(QBDesktopConnector.CompanyFolder, "HarborLight.QBW");
                noFile.BrowseFilesCommand.Execute(null);
                noFile.ContinueCommand.Execute(null);
                Assert.Equal("HarborLight.QBW", noFile.QBFileName);
                Assert.Equal("ConfirmEntityType", string.Join(",", views));
            }
            finally
            {
                QBImportUtil.ErrorReported -= onError;
            }
        }

        [Fact]
        public void EntityTypeNotConfirmedLeadsToGroupSelectionAndBackForgetsTheImport()
        {
            IImportService import = Ioc.Resolve<IImportService>();
            import.LeadByQBContext.SelectedCompanyInfo = new CompanyInfo { CompanyName = "Lee Books", TaxForm = "Form 1120S" };
            ConfirmEntityTypeViewModel confirm = new ConfirmEntityTypeViewModel();
            List<TRMView> views = Navigation(confirm);
            Assert.Equal("an S Corporation", confirm.QBEntityType);

            // Declining the entity type goes to group selection but leaves the import flag set.
            // Back then clears the flag and pops the view, and no command is raised throughout.
            confirm.EntityTypeConfirmed = false;
            confirm.ContinueCommand.Execute(null);
            Assert.True(import.LeadByQBContext.ImportBizInfoFromQB);
            confirm.BackCommand.Execute(null);

            Assert.False(import.LeadByQBContext.ImportBizInfoFromQB);
            Assert.Equal("GroupSelect,PopToPreviousView", string.Join(",", views));
            Assert.Empty(myCommands);
        }

        [Fact]
        public void NoTransferFileAsksForAFileOrSkipsToTheCompanyFileImport()
        {
            NoTransferFileBizViewModel noTransfer = new NoTransferFileBizViewModel();
            List<TRMView> views = Navigation(noTransfer);

            // Continue without a chosen transfer file only alerts.
            noTransfer.ContinueCommand.Execute(null);
            Assert.Equal("Please select your 2014 tax return and select 'Continue' to transfer.", myAlerts.Single());

            // Skip goes to the company-file start view without raising any command.
            noTransfer.SkipCommand.Execute(null);
            Assert.Equal("StartLeadByQB", string.Join(",", views));
            Assert.Empty(myCommands);
        }

        /// <summary>
        /// The wizard's transfer (TransferHelper.DoTransfer) asks for the password in a WPF dialog
        /// first (read); its year check and this year's formset run here.
        /// </summary>
        [Fact]
        public void APriorYearBusinessFileGivesThisYearsFormsetTheEngineCreates()
        {
            // TransferHelper is a private nested type, so it is created and its non-public
            // instance methods are invoked through reflection. call casts each result to string.
            Type helperType = typeof(LeadByQBBaseViewModel).GetNestedType("TransferHelper", BindingFlags.NonPublic);
            object helper = Activator.CreateInstance(helperType);
            Func<string, object[], string> call = (name, args) => (string)helperType.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(helper, args);
            string priorYear = Path.Combine(myFolder, "Harbor.tax2014");
            // A prior-year business return that carries a business name, and a this-year return,
            // both written with the persistence service.
            TaxContainerPersistenceService.Write(priorYear, "F2014US1065", new Dictionary<string, string> { { "INFOWKS:BUSNAME:0", "Harbor Light Partners" } }, null);
            string thisYear = Path.Combine(myFolder, "Harbor.tax2015");
            TaxContainerPersistenceService.Write(thisYear, "F2015US1065", new Dictionary<string, string>(), null);

            // The prior-year file's formset id yields this year's id for the same return type,
            // which must equal the configured template id.
            string lyFormsetId = call("GetLYFormsetIdFromTaxReturn", new object[] { priorYear, new AuthenticationCredentialsData() });
            string cyFormsetId = call("FormCYFormsetId", new object[] { lyFormsetId });
            Assert.Equal(TemplateIdConfig.TemplateId1065, cyFormsetId);
            ITaxDataModelService engine = Ioc.Resolve<ITaxDataModelService>();
            TdmRuntime runtime = engine.CreateRuntime(new CreateRuntimeContext());
            // The engine builds a project from that id, and its only group template reports the
            // expected return type.
            TaxReturnProject created = engine.CreateTaxReturnProject(new CreateTaxReturnProjectContext(runtime) { GroupTemplateId = cyFormsetId });
            Assert.Equal("1065", engine.EnumerateGroupTemplates(new EnumerateGroupTemplatesContext(runtime) { TaxReturnProjectId = created.Id }).Single().ReturnType);
            Assert.Empty(myAlerts);

            // A this-year file fails the year check, giving an empty id and a single alert.
            Assert.Equal(string.Empty, call("GetLYFormsetIdFromTaxReturn", new object[] { thisYear, new AuthenticationCredentialsData() }));
            Assert.Equal("Please select a 2014 tax return to transfer.", myAlerts.Single());

            // A file that can't be read gives an empty id and the wizard's own message.
            string damaged = Path.Combine(myFolder, "Damaged.tax2014");
            // Plain text that is not a tax container gives an empty id and the unreadable-file
            // alert.
            File.WriteAllText(damaged, "not a tax file");
            Assert.Equal(string.Empty, call("GetLYFormsetIdFromTaxReturn", new object[] { damaged, new AuthenticationCredentialsData() }));
            Assert.StartsWith("Uh-oh! We can't read the file you selected.", myAlerts.Last());
        }

        #endregion
    }
}
