/*
 * Manages the life of a tax return in the desktop application: create, open, save, close, delete,
 * print and export. It acts on named commands from two command mediators; the constructor
 * subscribes to them and Dispose unsubscribes. The controller keeps its own ActiveTaxReturn in
 * step with the tax data model service's active project. New or Open requests that arrive before
 * the background runtime exists are parked in flags and replayed from CreateRuntimeCompleted. Open
 * and save each loop over retries, switching file format or asking again for credentials, and map
 * failures to alert text, legacy error codes, metrics and background problem reports. Closing is
 * two published steps: a prompt to save, then a teardown that deletes the in-memory project,
 * temporary files and sign-in tokens.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Threading;
using System.Reflection;
using System.Linq;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.Base.Config;

using Intuit.Dalvevik.Quaroria.Persistence;
using Intuit.Dalvevik.Quaroria.Service;
using Intuit.Dalvevik.Quaroria.Service.TaxPersistence;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.Service.Forms.Forms.WPF;
using Intuit.Dalvevik.Quaroria.Service.Entitlement;
using Intuit.Dalvevik.Quaroria.Service.Reporter;
using Intuit.Dalvevik.Quaroria.Service.Registration;
using Intuit.Dalvevik.Quaroria.Service.Printer;
using Intuit.Dalvevik.Quaroria.Service.Fuego;
using Intuit.Dalvevik.Quaroria.Service.Filing;
using Intuit.Dalvevik.Quaroria.Service.Delivery;
using Intuit.Dalvevik.Quaroria.Service.Import;
using Intuit.Dalvevik.Quaroria.Service.Authentication;
using Intuit.Dalvevik.Quaroria.Service.Authentication.Authentication;
using Intuit.Dalvevik.Quaroria.Service.Authentication.Authentication.WPF;

using Kernel = Intuit.Dalvevik.Quaroria.Kernel;
using KernelConfig = Intuit.Dalvevik.Quaroria.Kernel.Config;
using Factory = Intuit.Dalvevik.Map.Factory;
using EasyStep = Intuit.Dalvevik.Quaroria.Service.EasyStep;
using Intuit.Dalvevik.Quaroria.Service.CloudStore;

namespace Intuit.Dalvevik.Quaroria.UseCase.TaxReturn
{
    using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Properties;

    public class TaxReturnUseCaseController : IDisposable
    {
        #region constants

        /// <summary>
        /// Configuration key read in SaveTaxReturnHandler. When its value is true, declining the
        /// password dialog cancels the save instead of continuing without a password.
        /// </summary>
        private const string ForcedToAddPassword = "ShouldForcePassword";

        /// <summary>
        /// Extension without the dot. It is the default for the open and save dialogs and,
        /// upper-cased, the suffix IsValidFileExtension requires of opened file names.
        /// </summary>
        private const string DefaultExtension = "tax2015";
        private const string DefaultTaxMlExtension = "taxml";

        /// <summary>
        /// Filters use the WinForms pipe format, in which display text and pattern alternate, so
        /// each pair becomes one entry in the dialog's file-type list.
        /// </summary>
        private const string SaveDialogFilter = "Tax Files (*.tax2015)|*.tax2015|All files (*.*)|*.*";
        private const string SaveTaxMLDialogFilter = "TaxML Files (*.taxml)|*.taxml|All files (*.*)|*.*";

        /// <summary>
        /// Extension of the diagnostic copy that SaveSanitizedTaxReturnHandler names in the default
        /// folder.
        /// </summary>
        private const string DefaultSanitizedExtension = "diag2015";
        private const string SavePDFDialogFilter = "PDF Files (*.pdf)|*.pdf|All files(*.*)|*.*";

        #region locked file error messages

        /// <summary>
        /// AnyLockedFileProblem sends the first two texts to the problem reporter. It shows the
        /// third in the alert, followed by the message that names the locking program.
        /// </summary>
        private const string kLockedProductConfigurationFileMessage = "Oh dear. TurboTax cannot read important information from the perwin.ini file. Tell us what happened so we can help you resolve this.";

        private const string kLockedWntaConfigurationFileMessageForProblemReporter = "Oh dear. TurboTax cannot read important information from the wnta.config file. Tell us what happened so we can help you resolve this.";

        private const string kLockedWntaConfigurationFileMessage = "Oops. TurboTax cannot continue because the wnta.config file is locked by another program.";

        #endregion

        #region error codes used in legacy provider errors when performing file IO actions

        /// <summary>
        /// CreateAlertEventArgsForOpen sets these as the alert's legacy error.
        /// IsValidErrorCodeForAutoFailOver rejects all of them except the generic open code, so
        /// only a generic open failure sends the failover metrics and the background report.
        /// </summary>
        private const int ErrorCodeForTaxContainerOpenException = 102345;
        private const int ErrorCodeForTaxContainerOpenInvalidFileExtensionException = 102346;
        private const int ErrorCodeForTaxContainerOpenInvalidXSDException = 102347;
        private const int ErrorCodeForTaxContainerFileNotFoundException = 102348;
        private const int ErrorCodeForTaxContainerOpenInvalidMACResourceFile = 102349;

        /// <summary>
        /// Save-side codes set by CreateAlertEventArgsForSave; the directory, file-not-found and
        /// unauthorized codes are also used for open failures. The generic save code is the only
        /// one here that passes IsValidErrorCodeForAutoFailOver.
        /// </summary>
        private const int ErrorCodeForTaxContainerSaveException = 567809;
        private const int ErrorCodeForTaxContainerDirectoryNotFoundException = 567810;
        private const int ErrorCodeForTaxContainerSaveDiskNoSpaceException = 567811;
        private const int ErrorCodeForTaxContainerUnauthorizedException = 567812;
        private const int ErrorCodeForTaxContainerSaveGenericFileIOException = 567813;
        private const int ErrorCodeForTaxContainerSaveFileLockException = 567814;
        private const int ErrorCodeForTaxContainerSaveFileDiskCorruptException = 567815;

        /// <summary>
        /// DisableW2Widget reads and writes this form field. It holds text, and only the exact
        /// enabled value is switched to the disabled one.
        /// </summary>
        private const string W2WidgetFormName = "FAPPDATA";
        private const string W2WidgetFieldId = "hNewImpt";
        private const string W2EnabledValue = "1";
        private const string W2DisabledValue = "0";

        #endregion

        /// <summary>
        /// Message passed to the problem reporter when opening a return ends in a
        /// CalcShutdownException.
        /// </summary>
        private const string kFileOpenCalcErrorMessage = "We still need to fix a problem we ran into with this return. Rest easy, we’re on it. Be sure to tell us you got this error and install any updates for TurboTax.";

        #endregion

        #region private static fields

        /// <summary>
        /// Milliseconds of unsaved work not yet added to the prep-time field because they made up
        /// less than a whole minute. It is static, so the remainder carries across saves and across
        /// instances of the controller.
        /// </summary>
        private static long ResidualMilliSeconds = 0L;

        /// <summary>
        /// Threshold and unit for the prep-time update in SaveTaxReturnHandler.
        /// </summary>
        private const long MillisecondsInMinute = 60000;

        /// <summary>
        /// Folder remembered from the last open or save. When it is empty, DefaultDirectory falls
        /// back to the configured folder in UserPrompts.
        /// </summary>
        private static string myBaseDir;

        #endregion

        #region fields

        /// <summary>
        /// Path of the temporary copy written when a save is retried. CloseTaxReturnHandler deletes
        /// that file and resets this field to empty.
        /// </summary>
        private string tempFilePathUsedForReleaseBinaryFileHandle = string.Empty;

        /// <summary>
        /// Created on the first close and reused afterwards. Its tick handler stops it, so it fires
        /// once for each close.
        /// </summary>
        private DispatcherTimer garbageCollectorTimer;

        /// <summary>
        /// The constructor sets this to InitializeFuegoServices. New and Open call it through the
        /// delegate and skip the step when it is null.
        /// </summary>
        internal Action IntializeFuegoServiceDelegate;

        /// <summary>
        /// Alert captured by BackGroundShowAlertHandler while the runtime is built.
        /// CreateRuntimeCompleted publishes it and then clears it.
        /// </summary>
        private AlertEventArgs myBackGroundAlertEventArgs;

        /// <summary>
        /// Singleton service taken in the constructor. Its ActiveTaxReturnProject must point at the
        /// same project as ActiveTaxReturn, because the dirty check and the save prompt compare the
        /// two.
        /// </summary>
        private ITaxDataModelService myTaxService;

        /// <summary>
        /// Used for open and save when the file format is TaxCsv; legacy and TaxML files go through
        /// myTaxService instead. It also holds the password-reminder count.
        /// </summary>
        internal ITaxContainerPersistenceService taxContainerPersistenceService;

        /// <summary>
        /// True only while TaxReturnClosingHandler is prompting. It lets SaveTaxReturnHandler stop
        /// early and report success when a save made during closing leaves no active return.
        /// </summary>
        private bool myClosing;

        private TaxReturnProject myActiveTaxReturn;

        /// <summary>
        /// Set when a New command arrives before the runtime exists. CreateRuntimeCompleted clears
        /// the flag and replays the request with startOrOpenEventArgs. If both flags are set, New
        /// is replayed and openReturn stays set.
        /// </summary>
        private bool startNewReturn;

        private bool openReturn;

        /// <summary>
        /// Arguments of the parked New or Open request. A later request made before the runtime is
        /// ready overwrites them.
        /// </summary>
        private EventArgs startOrOpenEventArgs;

        /// <summary>
        /// Static queue that runs CreateRuntime in the background and then calls
        /// CreateRuntimeCompleted with its result or exception.
        /// </summary>
        private static BackgroundWorkerQueue startupQueue = new BackgroundWorkerQueue();

        /// <summary>
        /// Cleared the first time CreateRuntimeCompleted sends the shared library metric. Because
        /// the field is static, the metric goes out once for all instances.
        /// </summary>
        private static bool sendTKEMetrics = true;

        #endregion

        #region events

        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check.
        /// </summary>
        public event EventHandler<TaxReturnCreatedEventArgs> TaxReturnCreated = delegate { };
        public event EventHandler<TaxReturnSavedEventArgs> TaxReturnSaved = delegate { };
        public event EventHandler<TaxReturnClosedEventArgs> TaxReturnClosed = delegate { };
        public event EventHandler<EventArgs> TaxReturnDeleted = delegate { };

        /// <summary>
        /// Click handler for recent-file menu items. UpdateRecentFilesMenuItem stores each file
        /// path in the item's Tag, and that path is opened through the same runtime check as the
        /// Open command.
        /// </summary>
        private void OpenRecentFile(object sender, EventArgs args)
        {
            IMenuItem item = new ToolStripMenuItemProxy(sender);
            this.OpenTaxReturnHandler(this, new OpenTaxReturnEventArgs(item.Tag as string));
        }

        #endregion

        #region functions

        /// <summary>
        /// Subscribes the command handlers, takes the service singletons and registers a problem
        /// reporter if the container has none. Dispose unsubscribes each of these handlers, so any
        /// subscription added here must also be removed there.
        /// </summary>
        public TaxReturnUseCaseController()
        {
            // Prompt resources follow the culture of the thread that builds the controller.
            UserPrompts.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;

            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.RequestExit", OkToExitApplication);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn", this.NewTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.OpenTaxReturn", this.OpenTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.DeleteTaxReturn", this.DeleteTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.SaveTaxReturn", this.SaveTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.CloseTaxReturn", this.TaxReturnClosingHandler);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.TaxReturnClosed", this.CloseTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.PrintTaxReturn", this.PrintTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.SaveTaxReturnPDF", this.SaveTaxReturnPDFHandler);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.SaveSanitizedTaxReturn", this.SaveSanitizedTaxReturnHandler);

            Kernel.ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.OpenTaxReturnDocument", this.OpenTaxReturnDocumentHandler);
            Kernel.ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.CloseCurrentTaxReturn", this.CloseCurrentTaxReturnHandler);
            Kernel.ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.SaveCurrentTaxReturn", this.SaveTaxReturnServiceCommandHandler);

            this.myTaxService = TaxDataModelService.Instance;
            this.taxContainerPersistenceService = TaxContainerPersistenceService.Instance;

            this.IntializeFuegoServiceDelegate = this.InitializeFuegoServices;

            // The singleton reporter is registered only when nothing was registered earlier, so an
            // existing registration is kept.
            if (Factory.Ioc.TryResolve<IProblemReporterService>() == null)
            {
                IProblemReporterService problemReporterService = ProblemReporterService.Instance;

                if (problemReporterService != null)
                {
                    Factory.Ioc.Register<IProblemReporterService>(problemReporterService);
                }
            }

            this.myBackGroundAlertEventArgs = null;
        }

        /// <summary>
        /// Alert handler used while the runtime is built. Instead of showing a dialog, it stores
        /// the alert and returns OK at once, so background code does not wait on UI. Each call
        /// overwrites the field, so only the last alert is later shown.
        /// </summary>
        private DialogResult BackGroundShowAlertHandler(string caption, string prompt, MessageBoxButtons buttons, MessageBoxIcon icon, int legacyError)
        {
            AlertEventArgs backgroudArgs = new AlertEventArgs(prompt, buttons, icon);
            backgroudArgs.Caption = caption;
            backgroudArgs.LegacyError = legacyError;

            this.myBackGroundAlertEventArgs = backgroudArgs;

            return DialogResult.OK;
        }

        /// <summary>
        /// The setter is internal. Whoever sets it must also set
        /// myTaxService.ActiveTaxReturnProject to the same project.
        /// </summary>
        public TaxReturnProject ActiveTaxReturn
        {
            get { return this.myActiveTaxReturn; }
            internal set { this.myActiveTaxReturn = value; }
        }

        /// <summary>
        /// Starts building the runtime in the background unless one already exists. The capturing
        /// alert handler is registered before the work is queued; the finally block in
        /// CreateRuntimeCompleted restores the default handler.
        /// </summary>
        public void StartRuntimeCreation()
        {
            ITaxDataModelService taxService = TaxDataModelService.Instance;

            if (taxService.ActiveRuntime == null)
            {
                Factory.Ioc.Resolve<IAlertService>().RegisterAlertHandler(this.BackGroundShowAlertHandler);
                TaxReturnUseCaseController.startupQueue.QueueWorkerItem<string, bool>(this.CreateRuntime, "runtime", this.CreateRuntimeCompleted, false);
            }
        }

        /// <summary>
        /// True only when the controller's return is also the service's active project and that
        /// project is dirty. A missing or different project counts as clean.
        /// </summary>
        public bool IsTaxReturnDirty()
        {
            if (this.ActiveTaxReturn != null)
            {
                TaxReturnProject currentTaxReturn = myTaxService.ActiveTaxReturnProject;
                if (currentTaxReturn != null)
                {
                    if (currentTaxReturn.Equals(this.ActiveTaxReturn) && currentTaxReturn.Dirty)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs on the background worker. It builds a runtime only if none exists and returns true
        /// whenever no exception escapes; an exception is handed to CreateRuntimeCompleted.
        /// </summary>
        public bool CreateRuntime(string type)
        {
            ITaxDataModelService taxService = TaxDataModelService.Instance;

            if (taxService.ActiveRuntime == null)
            {
                taxService.ActiveRuntime = taxService.CreateRuntime(new CreateRuntimeContext(true));
            }

            return true;
        }

        /// <summary>
        /// Runs after CreateRuntime. It publishes any captured alert and the one-time shared
        /// library metric, and restores the default alert handler even if those steps throw. It
        /// then handles a failure or replays the parked New or Open request.
        /// </summary>
        private void CreateRuntimeCompleted(bool result, Exception ex)
        {
            try
            {
                if (this.myBackGroundAlertEventArgs != null)
                {
                    UseCaseMeditor
                        .CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, this.myBackGroundAlertEventArgs);
                }

                // publish the metric for shared library, do not publish this multiple time
                if (this.myTaxService != null && TaxReturnUseCaseController.sendTKEMetrics)
                {
                    // The flag is cleared before the details are read, so a failure while reading
                    // or publishing does not lead to a second attempt.
                    TaxReturnUseCaseController.sendTKEMetrics = false;
                    TKEDetails tkeDetails = this.myTaxService.GetTKEDetails();

                    if (tkeDetails != null)
                    {
                        Dictionary<string, string> metricsData = new Dictionary<string, string>();
                        metricsData["IsSharedLibraryLoaded"] = tkeDetails.IsUsingSharedLib ? "Yes" : "No";
                        metricsData["SharedLibraryVersion"] = tkeDetails.SharedLibraryVersion;

                        UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("TKE.SharedLibraryDetails", metricsData));
                    }
                }
            }
            finally
            {
                this.myBackGroundAlertEventArgs = null;
                Factory.Ioc.Resolve<IAlertService>().SetDefaultAlertHandler();
            }

            // Application and service exceptions close progress and end the app through the
            // dispatcher. Any other exception is logged and rethrown from here after progress is
            // closed.
            if (ex != null)
            {
                this.CloseProgress();

                if (ex is ApplicationException)
                {
                    this.ShutdownAppGracefully(ex);
                    return;
                }
                else if (ex is ServiceOperationException)
                {
                    ServiceOperationException opEx = ex as ServiceOperationException;
                    if (opEx != null)
                    {
                        Logger.Instance().Error(opEx);
                    }
                    this.ShutdownAppGracefully(ex);
                    return;
                }
                else
                {
                    Logger.Instance().Error("Create runtime - unexpected error");
                    Logger.Instance().Error(ex);
                    throw ex;
                }
            }
            // Only one parked request is replayed. A request without stored arguments only has its
            // flag cleared.
            if (startNewReturn)
            {
                startNewReturn = false;
                if (startOrOpenEventArgs != null)
                {
                    this.NewTaxReturn(startOrOpenEventArgs);
                }
            }
            else if (openReturn)
            {
                openReturn = false;
                if (startOrOpenEventArgs != null)
                {
                    this.OpenTaxReturn(startOrOpenEventArgs);
                }
            }
        }

        /// <summary>
        /// Handles the New command. Without a runtime it shows progress, parks the request and
        /// returns null. Otherwise it returns the result of NewTaxReturn.
        /// </summary>
        private object NewTaxReturnHandler(object sender, EventArgs ea)
        {
            PerformanceTracking.Start("Start New Tax Return");
            ITaxDataModelService tdmService = TaxDataModelService.Instance;

            // the runtime is still being created in the background, remember the request
            if (tdmService.ActiveRuntime == null)
            {
                //Show progress here
                this.ShowProgress(UserPrompts.ProgressNewTaxReturn);
                startOrOpenEventArgs = ea;
                startNewReturn = true;
                return null;
            }
            else
            {
                return this.NewTaxReturn(ea);
            }
        }

        /// <summary>
        /// Publishes a manually closed progress event under the taxreturn key. CloseProgress
        /// publishes a completed event to dismiss it, so every path that shows progress must call
        /// CloseProgress before returning.
        /// </summary>
        private void ShowProgress(string prompt)
        {
            ProgressEventArgs args = new ProgressEventArgs("taxreturn", prompt, true);
            args.Manual = true;
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress", this, args);
        }

        private void CloseProgress()
        {
            ProgressEventArgs args = new ProgressEventArgs();
            args.Complete = true;
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress", this, args);
        }


        /// <summary>
        /// Shows the attachments view as a dialog. The view model's SwitchToInterviewMode event is
        /// turned into a SwitchActiveMode command with Forms mode.
        /// </summary>
        public void ShowAttachmentsView()
        {
            AttachmentsView attacmentsView = new AttachmentsView();
            attacmentsView.ViewModel.SwitchToInterviewMode += AttachmentsViewModel_SwitchToInterviewMode;
            IDialogPrompt prompt = new WpfDialogPromptProxy(attacmentsView);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", prompt, new EventArgs());
        }

        private void AttachmentsViewModel_SwitchToInterviewMode(object sender, EventArgs e)
        {
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.SwitchActiveMode", sender, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Forms));
        }

        /// <summary>
        /// Check if any attachments has been added to tax return project.
        /// </summary>
        /// <returns></returns>
        public bool IsAnyAttachmentAttached()
        {
            // Returns false when there is no active project or no attachment service is
            // registered.
            ITaxDataModelService tdmService = Factory.Ioc.Resolve<ITaxDataModelService>();
            if (tdmService != null && tdmService.ActiveTaxReturnProject != null)
            {
                IPDFAttachments pdfAttachmentService = Factory.Ioc.TryResolve<IPDFAttachments>();
                if (pdfAttachmentService != null)
                {
                    return pdfAttachmentService.HasAttachment();
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a new return after three checks: form paths, registration, and saving the
        /// current return. It returns null after scheduling a shutdown, false on cancel or failure,
        /// and true on success. The old project stays in memory until the new one has been created
        /// and announced.
        /// </summary>
        private object NewTaxReturn(EventArgs ea)
        {
            if (!this.IsFormsRelatedPathsValid())
            {
                this.CloseProgress();
                this.ShutdownAppGracefully(new ApplicationException("Invalid Form Related Paths for NewTaxReturnHandler", new ApplicationException("Invalid Form Related Paths for NewTaxReturnHandler")));
                return null;
            }

            if (RegistrationService.Instance.RegistrationRequired)
            {
                this.CloseProgress();
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this,
                new AlertEventArgs(Resources.RegistrationForced, MessageBoxButtons.OK, MessageBoxIcon.Error));

                return false;
            }

            // Declining or cancelling the save prompt stops here and keeps the current return.
            if (this.ActiveTaxReturn != null && !this.PromptAndSaveTaxReturn())
            {
                return false;
            }

            NewTaxReturnEventArgs e = ea as NewTaxReturnEventArgs;
            TaxReturnProject oldTaxReturn = this.ActiveTaxReturn;

            // With no template named, candidates are limited to federal scope and the configured
            // filter. One candidate is taken without asking, several open the chooser, and none
            // leaves the template empty, which cancels.
            if (e != null && string.IsNullOrEmpty(e.TaxReturnTemplate))
            {
                TaxReturnPresenter presenter = new TaxReturnPresenter();

                presenter.AddGroupTemplateFilter(new AgencyScopeGroupTemplateFilter(GroupTemplate.AgencyScopeType.Federal));
                IBaseConfiguration wntaConfig = ConfigManager.GetConfiguration(KernelConfig.ConfigConst.WntaConfiguration);
                string filterGroupTemplate = wntaConfig.GetString("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.FilterGroupTemplate", string.Empty);
                presenter.AddGroupTemplateFilter(new SpecificGroupTemplateFilter(filterGroupTemplate));

                IList<GroupTemplate> groupTemplateList = presenter.GroupTemplates;
                if (groupTemplateList.Count == 1)
                {
                    e.TaxReturnTemplate = groupTemplateList[0].Id; //Auto-select existing return template (Happens on first time new user launch)
                }
                else if (groupTemplateList.Count > 1)
                {
                    e.TaxReturnTemplate = this.SelectGroupTemplate(presenter);
                }

                //check if it's been selected, else cancel progress
                if (string.IsNullOrEmpty(e.TaxReturnTemplate))
                {
                    this.CloseProgress();
                    return false;
                }
            }

            try
            {
                this.ShowProgress(UserPrompts.ProgressNewTaxReturn);
                // A locked wnta configuration schedules a shutdown on the dispatcher and returns
                // false.
                if (this.AnyLockedFileProblem(KernelConfig.ConfigConst.WntaConfiguration))
                {
                    this.CloseProgress();
                    this.ShutdownAppGracefully(new ApplicationException("Locked WntaConfiguration", new ApplicationException("Locked WntaConfiguration")));
                    return false;
                }

                CreateTaxReturnProjectContext context = new CreateTaxReturnProjectContext(myTaxService.ActiveRuntime);

                if (e != null)
                {
                    context.GroupTemplateId = e.TaxReturnTemplate;
                }

                // The controller and the service are pointed at the new project together, because
                // later checks compare the two.
                this.ActiveTaxReturn = myTaxService.CreateTaxReturnProject(context);
                myTaxService.ActiveTaxReturnProject = this.ActiveTaxReturn;

                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.PasswordChanged", this,
                  new PasswordChangeArgs() { PasswordText = PasswordHeaderTextEnum.Password });

                // Falls back to the singleton when the container has no entitlement service. The
                // optional services below are skipped when they are not registered.
                IEntitlementService _entitlementService = Factory.Ioc.TryResolve<IEntitlementService>();
                if (_entitlementService == null)
                {
                    _entitlementService = EntitlementService.Instance;
                }
                _entitlementService.TaxReturnProjectCreated();

                // Called with the default argument, so tokens are handled as for a file return.
                this.ClearAuthorizationTokens();

                // Register Events
                if (this.taxContainerPersistenceService != null)
                {
                    this.taxContainerPersistenceService.InitializeTaxContainerPersistence();
                }

                IImportService _importService = Factory.Ioc.TryResolve<IImportService>();
                if (_importService != null)
                {
                    _importService.InitializeImport(false);
                }

                IBookmarks bookmarkService = Factory.Ioc.TryResolve<IBookmarks>();
                if (bookmarkService != null)
                {
                    bookmarkService.Initialize();
                }

                IPersistentStore _persistenceStore = Factory.Ioc.TryResolve<IPersistentStore>();
                if (_persistenceStore != null)
                {
                    _persistenceStore.LoadPersistence();
                }

                if (this.IntializeFuegoServiceDelegate != null)
                {
                    this.IntializeFuegoServiceDelegate();
                }
                
                // Save earlier active tax return
                if (e != null)
                {
                    // The created event is raised only when the request carried
                    // NewTaxReturnEventArgs. With plain EventArgs the return is still created, but
                    // the event is not raised.
                    TaxReturnCreatedEventArgs returnEventArgs = new TaxReturnCreatedEventArgs(this.ActiveTaxReturn, DisplayTaxReturnMode.View, oldTaxReturn, e.Mode, context.GroupTemplateId, e.TransferFilename);

                    this.TaxReturnCreated(this, returnEventArgs);
                    UseCaseMeditor.EventMediator.Publish(UseCaseEvents.TaxReturnProjectCreated, this, returnEventArgs);
                }

                // Flush out tax return from memory
                if (oldTaxReturn != null)
                {
                    // The old project is deleted after subscribers have received it as the
                    // previous return in the created event.
                    TaxReturnProjectContext trprojContext = new TaxReturnProjectContext(oldTaxReturn);
                    myTaxService.DeleteTaxReturnProject(trprojContext);
                }

                // A registered print manager is reinitialized for the new return; otherwise the
                // print manager registers its own instance.
                IPrintManager _printManager = Factory.Ioc.TryResolve<IPrintManager>();
                if (_printManager != null)
                {
                    _printManager.Initialize();
                }
                else
                {
                    PrintManager.RegisterInstance();
                }

                // While the product attribute is on, a new refund bonus service is registered each
                // time a return is created.
                if (ConfigManager.GetBoolean(KernelConfig.ConfigConst.ProductAttributes, "Attributes.AmazonRefundBonusEnabled", false))
                {
                    IAmazonRefundBonusService amazonRefundBonusService = new AmazonRefundBonusService();
                    Factory.Ioc.Register<IAmazonRefundBonusService>(amazonRefundBonusService);
                }

                this.CloseProgress();
                PerformanceTracking.Stop("Start New Tax Return");
                return true;
            }
            catch (ServiceOperationException soEx)
            {
                // display common UI for service exceptions
                this.CloseProgress();

                // Only the template-not-found and unsupported-product codes show an alert. Other
                // codes are logged and end in a silent false.
                Logger.Instance().Error(soEx);
                ExceptonCodes opCode = (ExceptonCodes)soEx.Code;
                switch (opCode)
                {
                    case ExceptonCodes.TemplateNotFound:

                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(UserPrompts.InvalidGroupTemplate, e.TaxReturnTemplate);

                        UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this,
                            new AlertEventArgs(sb.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Warning));

                        break;

                    case ExceptonCodes.UnSupportedProduct:
                        UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this,
                            new AlertEventArgs(UserPrompts.FailCreateReturnUnknownReason, MessageBoxButtons.OK, MessageBoxIcon.Warning));

                        break;
                    default:
                        break;
                }
            }

            // Reached only after a caught service exception, so the completed progress event is
            // published a second time.
            this.CloseProgress();
            return false;
        }

        /// <summary>
        /// Presents the return template dialog list; null when nothing valid was picked. (A
        /// method of its own, so the plain New path never names the WPF dialog.)
        /// </summary>
        private string SelectGroupTemplate(TaxReturnPresenter presenter)
        {
            Intuit.Dalvevik.Quaroria.Service.TaxDataModel.TaxDataModel.SelectGroupTemplateDialog newTaxReturnDialog = new Intuit.Dalvevik.Quaroria.Service.TaxDataModel.TaxDataModel.SelectGroupTemplateDialog(presenter);
            IDialogPrompt prompt = new WpfDialogPromptProxy(newTaxReturnDialog);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", prompt, new EventArgs());

            // A missing view model or no valid selection, as after cancelling, gives null, and
            // NewTaxReturn then cancels.
            if (newTaxReturnDialog.ViewModel != null && newTaxReturnDialog.ViewModel.hasValidSelectedGroupTemplate)
            {
                return newTaxReturnDialog.ViewModel.SelectedGroupTemplateId;
            }

            return null;
        }

        /// <summary>
        /// The getter returns a folder that exists, creating it if needed. On path, IO or
        /// permission errors it logs and returns the user's documents folder. The setter accepts a
        /// folder, or a file whose folder exists, and ignores anything else.
        /// </summary>
        internal static string DefaultDirectory
        {
            get
            {
                // The configured default may contain a folder macro, which FolderMapperStrategy
                // expands.
                string defaultDirectory = string.IsNullOrEmpty(myBaseDir) ? FolderMapperStrategy.ReplaceMacroFolder(UserPrompts.DefaultDirectory) : myBaseDir;

                try
                {
                    if (!Directory.Exists(defaultDirectory))
                    {
                        Directory.CreateDirectory(defaultDirectory);
                    }
                }
                catch (NotSupportedException nsex)
                {
                    Logger.Instance().Error(nsex);
                    defaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                catch (IOException ioex)
                {
                    Logger.Instance().Error(ioex);
                    defaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                catch (UnauthorizedAccessException unAEx)
                {
                    Logger.Instance().Error(unAEx);
                    defaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                return defaultDirectory;
            }
            set
            {
                try
                {
                    // A null or empty value resets the field, so the next get uses the configured
                    // folder again.
                    if (string.IsNullOrEmpty(value))
                    {
                        myBaseDir = value;
                    }
                    else if (Directory.Exists(value))
                    {
                        myBaseDir = value;
                    }
                    else if (File.Exists(value))
                    {
                        string fullPath = Path.GetDirectoryName(value);

                        if (Directory.Exists(fullPath))
                        {
                            myBaseDir = fullPath;
                        }
                    }
                }
                catch (ArgumentException argEx)
                {
                    Logger.Instance().Error("Can't set default save directory to match where file was opened");
                    Logger.Instance().Error(argEx);
                }
                catch (PathTooLongException pathEx)
                {
                    Logger.Instance().Error("Can't set default save directory to match where file was opened");
                    Logger.Instance().Error(pathEx);
                }
            }
        }

        /// <summary>
        /// Handles the Open command. Like New, it parks the request while the runtime is missing.
        /// </summary>
        private object OpenTaxReturnHandler(object sender, EventArgs ea)
        {
            ITaxDataModelService tdmService = TaxDataModelService.Instance;

            // the runtime is still being created in the background, remember the request
            if (tdmService.ActiveRuntime == null)
            {
                this.ShowProgress(UserPrompts.ProgressOpenTaxReturn);
                startOrOpenEventArgs = ea;
                openReturn = true;
                return null;
            }
            else
            {
                return this.OpenTaxReturn(ea);
            }
        }

        /// <summary>
        /// Kept in the preferences configuration. A missing entry reads as true, so the metric
        /// stays pending until SendCustomerTypeMetrics writes false.
        /// </summary>
        public bool IsIdentifyCustomerTypePending
        {
            get
            {
                IBaseConfiguration prefConfig = ConfigManager.GetConfiguration(KernelConfig.ConfigConst.WntaPreferences);

                // defaults to TRUE, so operations after persistence uses get/default value=FALSE
                return prefConfig.GetBoolean("TurboTax.App.IdentifyCustomerTypeActionPending", true);
            }

            set
            {
                IBaseConfiguration prefConfig = ConfigManager.GetConfiguration(KernelConfig.ConfigConst.WntaPreferences);
                prefConfig.SetBoolean("TurboTax.App.IdentifyCustomerTypeActionPending", value);
                ConfigManager.Instance.StoreConfiguration(KernelConfig.ConfigConst.WntaPreferences, prefConfig);
            }
        }

        /// <summary>
        /// Sends the customer-type metric at most once per preferences store. When the metrics
        /// service is missing or disabled, it returns before clearing the flag, so the next open
        /// tries again. A customer type with no case below is sent without the detail entry.
        /// </summary>
        public void SendCustomerTypeMetrics()
        {
            if (this.IsIdentifyCustomerTypePending)
            {
                Logger.Instance().Info("TaxReturnUseCaseController.SendCustomerTypeMetrics.Start");
                IMetricsEventService _metricsService = MetricsEventService.Instance;

                if (_metricsService == null || !_metricsService.EnableService)
                {
                    return;
                }

                MetricsEventContext mec = new MetricsEventContext("DiscoverCustomerType");
                CustomerType cType = ApplicationUtils.IdentifyCustomerType();

                switch (cType)
                {
                    case CustomerType.NewCustomer:
                        mec.EventDetails["CustomerType"] = "New";
                        break;
                    case CustomerType.ReturningCustomer:
                        mec.EventDetails["CustomerType"] = "Returning";
                        break;
                    case CustomerType.SkipCustomer:
                        mec.EventDetails["CustomerType"] = "Skip";
                        break;
                }

                _metricsService.SendMetricsEvent(mec);

                // update the config so the code executes only once
                this.IsIdentifyCustomerTypePending = false;

                Logger.Instance().Info("TaxReturnUseCaseController.SendCustomerTypeMetrics.End");
            }
        }

        /// <summary>
        /// Opens a return after the same checks as New. The source may be a file name, a recovery
        /// context or TaxML data; with none of these, an open-file dialog asks for a file. The loop
        /// reopens after a credential prompt or a format switch, and every catch ends in false
        /// except the retries. It returns null after scheduling a shutdown.
        /// </summary>
        private object OpenTaxReturn(EventArgs ea)
        {
            Logger.Instance().Info("FileIO.TaxReturnUseCaseController.OpenTaxReturn.Start");

            // metric for sending the app customer type
            this.SendCustomerTypeMetrics();

            if (!this.IsFormsRelatedPathsValid())
            {
                this.CloseProgress();
                this.ShutdownAppGracefully(new ApplicationException("Invalid Form Related Paths for OpenTaxHandler"));
                return null;
            }

            if (RegistrationService.Instance.RegistrationRequired)
            {
                this.CloseProgress();
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this,
                    new AlertEventArgs(Resources.RegistrationForced, MessageBoxButtons.OK, MessageBoxIcon.Error));

                return false;
            }

            OpenTaxReturnEventArgs args = ea as OpenTaxReturnEventArgs;
            if (this.ActiveTaxReturn != null && !this.PromptAndSaveTaxReturn())
            {
                return false;
            }

            // Sign-in tokens are kept for TaxML returns and cleared for file returns before
            // anything is opened.
            ClearAuthorizationTokens(args != null && args.IsTaxMLReturn);
                        
            TaxReturnProject oldTaxReturn = this.ActiveTaxReturn;

            // The result of TryResolve is used without a null check, so an ITaxReturnService must
            // be registered before a return is opened.
            TaxFileFormat latestFileFormat = Factory.Ioc.TryResolve<ITaxReturnService>().GetLatestTaxFileFormat();
            Logger.Instance().Info("FileIO.TaxReturnUseCaseController.OpenTaxReturn --> TaxFileFormat: " + latestFileFormat.ToString());

            // The dialog appears only when the arguments carry no source at all. Cancelling
            // returns false with progress already closed.
            if (args != null && string.IsNullOrEmpty(args.FileName) && args.RecoverContext == null && args.TaxMLData == null)
            {
                this.CloseProgress();
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.InitialDirectory = DefaultDirectory;
                dlg.DefaultExt = DefaultExtension;
                dlg.Filter = SaveDialogFilter;
                dlg.Title = UserPrompts.OpenDialogTitle;
                dlg.SupportMultiDottedExtensions = true;
                dlg.ValidateNames = true;
                CommonDialogPromptProxy prompt = new CommonDialogPromptProxy(dlg);
                object result = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", prompt, new EventArgs());
                if (result != null && DialogResult.OK == (DialogResult)result)
                {
                    args.FileName = dlg.FileName;
                }
                else
                {
                    return false;
                }
            }

            PerformanceTracking.Start("Load Existing Tax Return");

            // create a CreateTaxReturnProjectContext to deal with the saved file
            CreateTaxReturnProjectContext context = null;
            if (args != null)
            {
                // Short path names are expanded to their long form before they go into the
                // context.
                args.FileName = Intuit.Dalvevik.Map.PathFinder.GetLongFileNameFromShort(args.FileName);
                context = new CreateTaxReturnProjectContext(myTaxService.ActiveRuntime)
                {
                    PersistenceName = args.FileName,
                    RecoverContext = args.RecoverContext,
                    IsTaxMLFile = args.IsTaxMLReturn,
                    TaxMLData = args.TaxMLData
                };
            }

            // Allows one format switch per open. An invalid container file switches to legacy, and
            // the common helper error switches to container; a second such failure shows the alert
            // instead.
            bool retriedOpenWithTaxContainerAsLegacy = false;

            while (true)
            {
                try
                {
                    Logger.Instance().Info(string.Format("FileIO.TaxReturnUseCaseController.OpenTaxReturn Attempted to open {0} in FileFormat {1}", args.FileName ?? "Null File Name Args", latestFileFormat.ToString()));

                    this.ShowProgress(UserPrompts.ProgressOpenTaxReturn);

                    if (this.AnyLockedFileProblem(KernelConfig.ConfigConst.WntaConfiguration))
                    {
                        this.CloseProgress();
                        this.ShutdownAppGracefully(new ApplicationException("Locked WntaConfiguration", new ApplicationException("Locked WntaConfiguration")));
                        return null;
                    }

                    // A non-TaxML file whose name ends in the previous year is not opened here. A
                    // New command is published with that file as the transfer source, and false is
                    // returned.
                    if (!args.IsTaxMLReturn && this.IsPreviousYearTaxReturn(args.FileName))
                    {
                        this.CloseProgress();

                        NewTaxReturnEventArgs newArgs = new NewTaxReturnEventArgs();
                        newArgs.TransferFilename = args.FileName;
                        UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn", this, newArgs);
                        return false;
                    }

                    // TaxCsv files go through the container service. A null result restores the
                    // previous return as ActiveTaxReturn and returns false.
                    if (latestFileFormat == TaxFileFormat.TaxCsv && !args.IsTaxMLReturn)
                    {
                        Logger.Instance().Info("FileIO.TaxReturnUseCaseController.OpenTaxReturn.OpeningFileTaxContainer");
                        this.ActiveTaxReturn = this.taxContainerPersistenceService.CreateTaxReturnProject(context);

                        if (this.ActiveTaxReturn == null)
                        {
                            this.CloseProgress();
                            this.ActiveTaxReturn = oldTaxReturn;
                            return false;
                        }

                        myTaxService.ActiveTaxReturnProject = this.ActiveTaxReturn;
                    }
                    else
                    {
                        Logger.Instance().Info("FileIO.TaxReturnUseCaseController.OpenTaxReturn.OpeningFileInBinary");
                        this.ActiveTaxReturn = myTaxService.CreateTaxReturnProject(context);
                        myTaxService.ActiveTaxReturnProject = this.ActiveTaxReturn;
                    }

                    IEntitlementService _entitlementService = Factory.Ioc.TryResolve<IEntitlementService>();
                    if (_entitlementService == null)
                    {
                        _entitlementService = EntitlementService.Instance;
                    }
                    _entitlementService.TaxReturnProjectCreated();

                    IImportService _importService = Factory.Ioc.TryResolve<IImportService>();
                    if (_importService != null)
                    {
                        _importService.InitializeImport(false);
                    }

                    IBookmarks bookmarkService = Factory.Ioc.TryResolve<IBookmarks>();
                    if (bookmarkService != null)
                    {
                        bookmarkService.Initialize();
                    }

                    IPersistentStore _persistenceStore = Factory.Ioc.TryResolve<IPersistentStore>();
                    if (_persistenceStore != null)
                    {
                        _persistenceStore.LoadPersistence();
                    }

                    if (this.IntializeFuegoServiceDelegate != null)
                    {
                        this.IntializeFuegoServiceDelegate();
                    }

                    // an EasyStep path other than SmallBusiness should not show the W-2 widget
                    if (!EasyStep.EasyStepActions.IsSmallBusiness)
                    {
                        this.DisableW2Widget();
                    }
                    
                    // Save earlier active tax return
                    if (this.TaxReturnCreated != null)
                    {
                        // The formset id falls back to an empty string; the mode comes from the
                        // open request.
                        this.TaxReturnCreated(this, new TaxReturnCreatedEventArgs(this.ActiveTaxReturn, DisplayTaxReturnMode.View, oldTaxReturn, args.Mode,
                            string.IsNullOrEmpty(myTaxService.FederalFormsetId) ? string.Empty : myTaxService.FederalFormsetId, string.Empty));
                    }

                    // Flush out tax return from memory
                    if (oldTaxReturn != null)
                    {
                        TaxReturnProjectContext trprojContext = new TaxReturnProjectContext(oldTaxReturn);
                        myTaxService.DeleteTaxReturnProject(trprojContext);
                    }

                    // The opened file's folder becomes the starting folder for later dialogs.
                    DefaultDirectory = this.ActiveTaxReturn.PersistenceName;

                    IPrintManager _printManager = Factory.Ioc.TryResolve<IPrintManager>();
                    if (_printManager != null)
                    {
                        _printManager.Initialize();
                    }
                    else
                    {
                        PrintManager.RegisterInstance();
                    }

                    if (ConfigManager.GetBoolean(KernelConfig.ConfigConst.ProductAttributes, "Attributes.AmazonRefundBonusEnabled", false))
                    {
                        IAmazonRefundBonusService amazonRefundBonusService = new AmazonRefundBonusService();
                        Factory.Ioc.Register<IAmazonRefundBonusService>(amazonRefundBonusService);
                    }

                    this.CloseProgress();

                    // if on opening the file any attachment is attached to tax return project
                    // show attachments panel
                    if (IsAnyAttachmentAttached())
                    {
                        UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.SetAttachmentsOption", this, new AttachmentsEventArgs(true));
                    }
                    //trigger metrics for file open
                    this.SendMetricsForFileIOOpen(PerformanceTracking.Stop("Load Existing Tax Return"), latestFileFormat);
                    Logger.Instance().Info(string.Format("FileIO.TaxReturnUseCaseController.OpenTaxReturn - File {0} opened in FileFormat {1}", args.FileName ?? "Null File Name Args", latestFileFormat.ToString()));

                    return true;
                }
                catch (Intuit.Dalvevik.Quaroria.Service.Authentication.AuthenticationServiceOperationException ex)
                {
                    // On an authentication failure, the exception code becomes the result code
                    // shown by the credential prompt. Accepted credentials go into the context and
                    // the loop opens again; cancelling returns false.
                    Logger.Instance().Info(string.Format("FileIO.TaxReturnUseCaseController.OpenTaxReturn Authentication exception for file {0} in format {1}", args.FileName ?? "Null File Name Args", latestFileFormat.ToString()));
                    this.PerformOpenExceptionCleanup();

                    //handle authentication prompt sequencing
                    AuthenticationContext authenticationContext = new AuthenticationContext();

                    if (context != null)
                    {
                        authenticationContext.FileName = context.PersistenceName;
                        authenticationContext.ResultCode = (AuthenticationResultCode)ex.Code;
                        authenticationContext.Credentials = context.Credentials;

                        if (this.PromptForCredentials(ref authenticationContext))
                        {
                            context.Credentials = authenticationContext.Credentials;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // Start over with context 
                    continue;
                }
                catch (PersistenceException pEx)
                {
                    this.PerformOpenExceptionCleanup();

                    Logger.Instance().Error(pEx);

                    if (pEx.ContainerExceptionErrorCode == ContainerErrorCodes.InvalidTaxContainerFile && !retriedOpenWithTaxContainerAsLegacy)
                    {
                        Logger.Instance().Info(string.Format("FileIO.TaxReturnUseCaseController.OpenTaxReturn Attempted to open {0} in tax container. Trying legacy now ...", args.FileName ?? "Null File Name Args"));
                        retriedOpenWithTaxContainerAsLegacy = true;
                        latestFileFormat = TaxFileFormat.Legacy;
                        continue;
                    }

                    // Other persistence errors are mapped to an alert. Only codes that pass
                    // IsValidErrorCodeForAutoFailOver also send failover metrics and a background
                    // problem report, and the code that report returns is sent in a second metric.
                    AlertEventArgs alertEventArgs = CreateAlertEventArgsForOpen(pEx.ContainerExceptionErrorCode, args);
                    bool isAutoFailOverEnabled = this.IsValidErrorCodeForAutoFailOver(alertEventArgs.LegacyError);
                    if (isAutoFailOverEnabled)
                    {
                        //if autofailover is enabled log metrics
                        this.SendMetricsForTaxContainerFailOver("FileIOAutoFailOverOpen");
                        //if autofailover is enabled log problem report
                        Dictionary<string, string> infoProperties = new Dictionary<string, string> { {"BackgroundException", "True"}, { "Feature", "TaxContainer" }, { "Operation", "Open" }, { "HResult", GetHResultFromException(pEx) } };
                        long errorCode = ProblemReporterService.Instance.SendReportInBackground(this, pEx, "TaxContainer", infoProperties, true);
                        //if autofailover is enabled log metrics new event - TaxContainerFileOpenException with error code from problem report service
                        SendMetricsForException(pEx, "TaxContainerFileOpenException", errorCode);
                    }
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, alertEventArgs);
                    return false;
                }
                catch (ServiceOperationException soEx)
                {
                    // display common UI for service exceptions
                    this.PerformOpenExceptionCleanup();

                    Logger.Instance().Error(soEx);
                    StringBuilder sb = new StringBuilder();
                    // Starts from the generic unknown-reason alert, which is kept for codes
                    // without a case below.
                    AlertEventArgs alertEventArgs = new AlertEventArgs(UserPrompts.FailCreateReturnUnknownReason, MessageBoxButtons.OK);

                    ExceptonCodes opCode = (ExceptonCodes)soEx.Code;
                    switch (opCode)
                    {
                        case ExceptonCodes.TemplateNotFound:
                            sb.AppendFormat("{0}", UserPrompts.OpenUnknownTemplate);

                            //if it's a case of missing template: means, either a command line file is passed from products not supported in open with command line
                            //or the tax return template is missing
                            alertEventArgs.Prompt = sb.ToString();
                            alertEventArgs.Buttons = MessageBoxButtons.OK;
                            alertEventArgs.Icon = MessageBoxIcon.Warning;
                            alertEventArgs.LegacyError = soEx.LegacyCode;

                            break;
                        case ExceptonCodes.Helper_Xamlet_Common_CommonException_Code:
                            // The common helper error is first treated as a sign the file is a
                            // container, and the loop retries once in TaxCsv. If it happens again
                            // after a format switch, the invalid-container alert is shown with a
                            // warning icon.
                            if (retriedOpenWithTaxContainerAsLegacy)
                            {
                                alertEventArgs = CreateAlertEventArgsForOpen(ContainerErrorCodes.InvalidContainerFile, args);
                                alertEventArgs.Icon = MessageBoxIcon.Warning;
                            }
                            else
                            {
                                retriedOpenWithTaxContainerAsLegacy = true;
                                latestFileFormat = TaxFileFormat.TaxCsv;
                                continue;
                            }
                            break;
                        case ExceptonCodes.m_nNoFormFound:
                            // When every missing state formset has a display name,
                            // HandleStateFormsetNotFoundDuringOpenScenario shows its own alert,
                            // and this path returns without the generic one.
                            if (this.HandleStateFormsetNotFoundDuringOpenScenario(soEx))
                            {
                                return false;
                            }
                            sb.Append("Some formsets are not present on this machine. Please install all formsets.");

                            alertEventArgs.Prompt = sb.ToString();
                            alertEventArgs.Buttons = MessageBoxButtons.OK;
                            alertEventArgs.Icon = MessageBoxIcon.Warning;
                            alertEventArgs.LegacyError = soEx.LegacyCode;
                            break;
                        case ExceptonCodes.UnSupportedProduct:
                            sb.AppendFormat("{0}", UserPrompts.FailCreateReturnUnknownReason);

                            alertEventArgs.Prompt = sb.ToString();
                            alertEventArgs.Buttons = MessageBoxButtons.OK;
                            alertEventArgs.Icon = MessageBoxIcon.Warning;
                            alertEventArgs.LegacyError = soEx.LegacyCode;
                            break;
                        case ExceptonCodes.ReadOnlyFile:
                            alertEventArgs.Prompt = UserPrompts.OpenReadOnly;
                            alertEventArgs.Buttons = MessageBoxButtons.OK;
                            alertEventArgs.Icon = MessageBoxIcon.Warning;
                            alertEventArgs.LegacyError = soEx.LegacyCode;
                            break;

                        default:
                            break;
                    }

                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, alertEventArgs);
                    return false;
                }
                catch (CalcShutdownException e)
                {
                    // A calculation shutdown is sent to the problem reporter with the fixed
                    // message; no alert is published from this method.
                    this.PerformOpenExceptionCleanup();
                    Intuit.Dalvevik.Quaroria.Service.Reporter.ProblemReporterService.Instance.ReportException(this, e,
                        TaxReturnUseCaseController.kFileOpenCalcErrorMessage);
                    return false;
                }
            }
        }

        /// <summary>
        /// Turns off the widget flag in the return when it holds the enabled value. An empty or
        /// other value is left unchanged.
        /// </summary>
        private void DisableW2Widget()
        {
            ITaxDataModelService taxDataModelService = Factory.Ioc.TryResolve<ITaxDataModelService>();
            string w2WidgetFieldValue = taxDataModelService.GetFormFieldValue(W2WidgetFormName, W2WidgetFieldId, 0, 0);

            if (!string.IsNullOrEmpty(w2WidgetFieldValue) && (w2WidgetFieldValue == W2EnabledValue))
            {
                taxDataModelService.SetFormFieldValue(W2WidgetFormName, W2WidgetFieldId, 0, W2DisabledValue);
            }
        }

        /// <summary>
        /// Chooses alert text and legacy code for an open failure. Unknown codes keep the
        /// corrupt-file message and the generic open code, unless the name has the wrong extension
        /// or is a resource-fork file. For example, "._R.tax2015" passes the extension test and
        /// gets the resource-file message and code.
        /// </summary>
        private AlertEventArgs CreateAlertEventArgsForOpen(ContainerErrorCodes containerErrorCodes, OpenTaxReturnEventArgs args)
        {
            string message = UserPrompts.CorruptTaxContainerOpenBackupFile;
            int errorCodeForAutoFailOver = TaxReturnUseCaseController.ErrorCodeForTaxContainerOpenException;
            AlertEventArgs alertEventArgs;

            switch (containerErrorCodes)
            {
                case ContainerErrorCodes.DirectoryNotFound:
                    message = UserPrompts.TaxContainerOpenDirectoryNotFoundMessage;
                    errorCodeForAutoFailOver = ErrorCodeForTaxContainerDirectoryNotFoundException;
                    break;
                case ContainerErrorCodes.FileNotFound:
                    message = UserPrompts.TaxContainerOpenDirectoryNotFoundMessage;
                    errorCodeForAutoFailOver = ErrorCodeForTaxContainerFileNotFoundException;
                    break;
                case ContainerErrorCodes.InvalidXSD:
                    errorCodeForAutoFailOver = ErrorCodeForTaxContainerOpenInvalidXSDException;
                    break;
                case ContainerErrorCodes.ReadOnlyFileOpen:
                    message = UserPrompts.OpenReadOnly;
                    errorCodeForAutoFailOver = ErrorCodeForTaxContainerUnauthorizedException;
                    break;
                default:
                    if (!this.IsValidFileExtension(args))
                    {
                        errorCodeForAutoFailOver = ErrorCodeForTaxContainerOpenInvalidFileExtensionException;
                    }
                    else if (this.IsMACResourceFile(args))
                    {
                        message = UserPrompts.TaxContainerOpenInvalidMACResourceFile;
                        errorCodeForAutoFailOver = ErrorCodeForTaxContainerOpenInvalidMACResourceFile;
                    }

                    break;
            }
            alertEventArgs = new AlertEventArgs(message, MessageBoxButtons.OK){ LegacyError = errorCodeForAutoFailOver };
            return alertEventArgs;
        }

        /// <summary>
        /// Each open catch runs this first: it dismisses progress and resets the container
        /// authentication state before the retry or the alert.
        /// </summary>
        private void PerformOpenExceptionCleanup()
        {
            this.CloseProgress();
            TaxContainerAuthenticationManager.Instance.ResetTaxContainerAuthenticationProperties();
        }

        /// <summary>
        /// Compares the extension by suffix, ignoring case, so ".tax2015" passes and ".taxml"
        /// fails. A name without an extension gives an empty string, which also fails. Each failure
        /// sends a metric with the file name and the extension.
        /// </summary>
        private bool IsValidFileExtension(OpenTaxReturnEventArgs args)
        {
            bool isValidFileExtension = true;

            string fileExtension = Path.GetExtension(args.FileName);
            if (fileExtension != null && !fileExtension.ToUpper().EndsWith(DefaultExtension.ToUpper()))
            {
                isValidFileExtension = false;
                this.SendMetricsForInValidFileExtension(args.FileName, fileExtension);
            }

            return isValidFileExtension;
        }

        private bool IsMACResourceFile(OpenTaxReturnEventArgs args)
        {
            bool isMACResourceFile = false;
            // Only the file name part is tested, so a folder whose name starts with "._" does not
            // count.
            string fileName = Path.GetFileName(args.FileName);
            if (!string.IsNullOrEmpty(fileName) && fileName.StartsWith("._"))
            {
                isMACResourceFile = true;
            }

            return isMACResourceFile;
        }

        /// <summary>
        /// Builds an OK/Cancel alert listing the missing state formsets from the exception's
        /// FormsetId data. It returns false, so the caller shows its generic alert, when the list
        /// is empty, no service is registered or any name is blank. It returns true once this alert
        /// has been shown, whatever the answer.
        /// </summary>
        internal bool HandleStateFormsetNotFoundDuringOpenScenario(ServiceOperationException exc)
        {
            //display modal alert error message mentioning the missing formsets with option to OK and cancel
            List<string> formsetIds = exc.Data["FormsetId"] as List<string>;

            if (formsetIds == null || formsetIds.Count == 0)
            {
                return false;
            }

            //read the display names of the missing formsets via the tdm service
            ITaxDataModelService tdmService = Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (tdmService == null)
            {
                return false;
            }
            // Each id is prefixed with "S2015" to form the formset key whose display name is
            // looked up; for example, id "A" becomes "S2015A".
            List<string> missingStateNames = formsetIds.Select(x => "S2015" + x)
                                            .Select(x => tdmService.GetFormsetInfoMapValue("tpsFormsetId", x, "displayName")).ToList();

            bool stateNameFound = missingStateNames.All(nameTag => !string.IsNullOrWhiteSpace(nameTag));
            if (!stateNameFound)
            {
                return false;
            }

            // Names are joined with comma and space; two names N1 and N2 give "N1, N2".
            string stateNameMessage = missingStateNames.Aggregate((x, y) => x + ", " + y);
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}", string.Format(UserPrompts.FormsetCouldNotBeLoaded, stateNameMessage));
            AlertEventArgs alertEventArgs = new AlertEventArgs(sb.ToString(), MessageBoxButtons.OK)
            {
                Buttons = MessageBoxButtons.OKCancel,
                Icon = MessageBoxIcon.None,
                LegacyError = exc.LegacyCode,
                OkButtonTextOverride = "Download my state forms",
                CancelButtonTextOverride = "Cancel"
            };

            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, alertEventArgs);

            // get the mct of missing formset in composite state
            if (alertEventArgs.Result == DialogResult.OK)
            {
                StateFulfillEventArgs startArgs = new StateFulfillEventArgs();
                IEnumerable<string> mctList = formsetIds.Select(x => "S2015" + x).Select(x => tdmService.GetFormsetInfoMapValue("tpsFormsetId", x, "mct"));
                startArgs.StateList = mctList.ToList();
                startArgs.StateDownloadDuringTaxContainerOpen = true;

                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.PurchaseStates", this, startArgs);
            }
 
            return true;
        }

        /// <summary>
        /// Each metric helper builds a small dictionary, publishes it on the event mediator, and
        /// catches and logs any exception, so a metric failure never stops an open or a save.
        /// </summary>
        private void SendMetricsForException(PersistenceException persistenceException, string eventName, long errorCode)
        {
            try
            {
                Dictionary<string, string> metricsData = new Dictionary<string, string>();
                metricsData["ContainerExceptionErrorCode"] = persistenceException.ContainerExceptionErrorCode.ToString();
                metricsData["ProblemReportErrorCode"] = errorCode.ToString();
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(eventName, metricsData));
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }

        private void SendMetricsForException(string eventName)
        {
            try
            {
                Dictionary<string, string> metricsData = new Dictionary<string, string>();
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(eventName, metricsData));
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }

        private void SendMetricsForFileIOOpen(long time, TaxFileFormat fileFormat)
        {
            try
            {
                Dictionary<string, string> metricsData = new Dictionary<string, string>();
                string eventName = "FileIOOpen";
                metricsData["TaxFileFormat"] = fileFormat.ToString();
                metricsData["TimeInMilliSeconds"] = time.ToString();
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(eventName, metricsData));
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }

        /// <summary>
        /// The retry flag records whether a save succeeded only after the IO-error retry.
        /// </summary>
        private void SendMetricsForFileIOSave(long time, TaxFileFormat fileFormat, bool attemptedToRetrySaveAfterIOExceptionInTaxContainer)
        {
            try
            {
                Dictionary<string, string> metricsData = new Dictionary<string, string>();
                string eventName = "FileIOSave";
                metricsData["TaxFileFormat"] = fileFormat.ToString();
                metricsData["TimeInMilliSeconds"] = time.ToString();
                metricsData["AttemptedToRetrySaveAfterIOException"] = attemptedToRetrySaveAfterIOExceptionInTaxContainer.ToString();
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(eventName, metricsData));
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }

        private void SendMetricsForFileIORetry(TaxFileFormat fileFormat)
        {
            try
            {
                Dictionary<string, string> metricsData = new Dictionary<string, string>();
                string eventName = "FileIOSaveRetry";
                metricsData["TaxFileFormat"] = fileFormat.ToString();
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(eventName, metricsData));
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }

        private void SendMetricsForInValidFileExtension(string fileName, string fileExtension)
        {
            try
            {
                Dictionary<string, string> metricsData = new Dictionary<string, string>();
                string eventName = "FileIOOpenInvalidFileExtension";
                metricsData["FileName"] = fileName;
                metricsData["FileExtension"] = fileExtension;
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(eventName, metricsData));
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }

        private void SendMetricsForTaxContainerFailOver(string eventName)
        {
            try
            {
                Dictionary<string, string> metricsData = new Dictionary<string, string>();
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(eventName, metricsData));
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }

        /// <summary>
        /// Runs only when the configuration supports the service. It reinitializes a registered
        /// instance, or initializes the singleton and registers it so later saves and closes find
        /// it.
        /// </summary>
        private void InitializeFuegoServices()
        {
            if (FuegoServiceConfig.IsFuegoServiceSupported())
            {
                IFuegoService fuegoService = Factory.Ioc.TryResolve<IFuegoService>();
                if(fuegoService != null)
                {
                    fuegoService.Initialize();
                    return;
                }
                fuegoService = FuegoService.Instance;
                fuegoService.Initialize();
                Factory.Ioc.Register<IFuegoService>(fuegoService);
            }
        }

        /// <summary>
        /// Method to save plain legacy file to a new location.. this function should only be called with legacy binary opened file handle
        /// to get around the first time autosave issue which also requires write lock on the opened file and thus cannot let us change
        /// permissions to read-only forcing the product to crash later on if the file remains opened.
        /// </summary>
        internal void SaveTempLegacyFileToReleaseFileHandleForOpenedLegacyTaxFile()
        {
            // The temporary path is derived from the current persistence name. The save is flagged
            // as a recovery save and not a Save As, and the path is kept so the close step can
            // delete the file.
            string tempTargetFilePath = ZipContainerHelper.GetTempFileName(this.ActiveTaxReturn.PersistenceName);

            PersistTaxReturnProjectContext context = new PersistTaxReturnProjectContext(this.ActiveTaxReturn, tempTargetFilePath)
            {
                IsSaveNewReturnOrSaveAs = false,
                IsRecoveryFile = true
            };
            Logger.Instance().Info(string.Format("FileIO.TaxReturnUseCaseController.SaveTempLegacyFileToReleaseFileHandleForOpenedLegacyTaxFile {0}", tempTargetFilePath));
            myTaxService.PersistTaxReturnProject(context);
            Logger.Instance().Info(string.Format("FileIO.TaxReturnUseCaseController.SaveTempLegacyFileToReleaseFileHandleForOpenedLegacyTaxFile CompletedSave"));
            this.tempFilePathUsedForReleaseBinaryFileHandle = tempTargetFilePath;

            // The temporary copy is removed from the returns list so it does not show among recent
            // returns.
            this.RemoveTheReferenceFromRecentFileList(tempTargetFilePath);
        }

        private void RemoveTheReferenceFromRecentFileList(string tempTargetFilePath)
        {
            Logger.Instance().Info(string.Format("FileIO.TaxReturnUseCaseController.RemoveTheReferenceFromRecentFileList.Start :{0}", tempTargetFilePath));
            ITaxDataModelService tdmService = Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (tdmService != null)
            {
                TaxReturnService.Instance.DeleteReturn(tempTargetFilePath, tdmService.FederalFormsetId);
            }
            Logger.Instance().Info(string.Format("FileIO.TaxReturnUseCaseController.RemoveTheReferenceFromRecentFileList.End"));
        }

        /// <summary>
        /// Service command to open a document. The arguments must carry the document and its return
        /// info; otherwise it throws. It maps name, TaxML data and format onto open arguments and
        /// calls OpenTaxReturn directly, without the runtime check the Open command makes.
        /// </summary>
        internal object OpenTaxReturnDocumentHandler(object sender, EventArgs eventArgs)
        {
            OpenTaxReturnDocumentEventArgs documentEventArgs = eventArgs as OpenTaxReturnDocumentEventArgs;

            //verify we have required data, throw if we do not
            if (documentEventArgs == null || documentEventArgs.TaxReturnDocument == null || documentEventArgs.TaxReturnDocument.TaxReturnInfo == null)
            {
                throw new ArgumentException("OpenTaxReturnDocumentHandler() ==> documentEventArgs or documentEventArgs.TaxReturnDocument passed in to this event handler cannot be null");
            }

            OpenTaxReturnEventArgs args = new OpenTaxReturnEventArgs()
            {
                FileName = documentEventArgs.TaxReturnDocument.TaxReturnInfo.Name,
                TaxMLData = documentEventArgs.TaxReturnDocument.TaxMLData,
                IsTaxMLReturn = documentEventArgs.TaxReturnDocument.TaxReturnInfo.Format == TaxDocumentFormat.TaxML
            };

            //declare a variable to hold the outcome to open the return
            object open = this.OpenTaxReturn(args);

            return open;
        }

        /// <summary>
        /// Closes through the same two commands as a user close, so the save prompt and the
        /// teardown both run. With no active project it reports success at once.
        /// TaxReturnClosingHandler returns null to mean that closing may go on, so null counts as
        /// success.
        /// </summary>
        internal object CloseCurrentTaxReturnHandler(object sender, EventArgs eventArgs)
        {
            if (myTaxService.ActiveTaxReturnProject == null)
            {
                return true;
            }

            CloseTaxReturnDocumentEventArgs closeTaxReturnEventArgs = eventArgs as CloseTaxReturnDocumentEventArgs;

            //verify we have required data, throw if we do not 
            if (closeTaxReturnEventArgs == null )
            {
                throw new ArgumentNullException("eventArgs", "CloseCurrentTaxReturnHandler() ==> EventArgs should be of type CloseTaxReturnDocumentEventArgs");
            }

            //declare a variable to hold the outcome to close the return
            object close = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.CloseTaxReturn", this,
                new TaxReturnClosingEventArgs() {CloseWithoutPromptingForSave = closeTaxReturnEventArgs.CloseWithoutPromptingForSave} );

            // it's legal for no one to be listening
            bool success = close == null || (bool?)close == true;

            // if we were able to get past the prompt for save, then close the return
            if (success)
            {
                close = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.TaxReturnClosed", this,
                    new TaxReturnClosedEventArgs() { IsTaxMLReturn = closeTaxReturnEventArgs.IsTaxMLReturn });

                // it's legal for no one to be listening
                success = close == null || (bool?)close == true;
            }

            return success;
        }

        /// <summary>
        /// Schedules the throw on the current dispatcher instead of throwing here. The current
        /// handler returns first, and the exception surfaces later from the dispatcher loop. Other
        /// object types do nothing.
        /// </summary>
        private void ShutdownAppGracefully(object o)
        {
            if (o is ApplicationException)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => { throw o as ApplicationException; }), DispatcherPriority.Normal);
            }
            else if (o is ServiceOperationException)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => { throw o as ServiceOperationException; }), DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Compares the last four characters of the file name with a year read from a
        /// backslash-separated configuration value.
        /// </summary>
        private bool IsPreviousYearTaxReturn(string fileName)
        {
            bool isPreviousYear = false;
            if (!string.IsNullOrEmpty(fileName))
            {
                // The year is taken from the end of the name, so "A.tax2014" gives "2014".
                string fileYear = fileName.Substring(fileName.Length - 4, 4);

                IBaseConfiguration config = ConfigManager.GetConfiguration(KernelConfig.ConfigConst.WntaConfiguration);
                string year = config.GetString("Intuit.Dalvevik.Quaroria.Service.TaxDataModel.TaxReturnServce.PreviousYearRegistryKey", "");
                string key = "turbotax";

                if (!string.IsNullOrEmpty(year))
                {
                    // For each segment that contains the key, ignoring case, the four characters
                    // after the key and one separator character are taken as the year. The key is
                    // assumed to start the segment, and the last matching segment decides the
                    // result.
                    string [] years = year.Split('\\');

                    foreach (string yearStr in years)
                    {
                        if (yearStr.ToLower().Contains(key))
                        {
                            string tYear = yearStr.Substring(key.Length+1, 4);
                            isPreviousYear = tYear.Equals(fileYear) ? true : false;
                        }
                    }
                }
            }

            return isPreviousYear;
        }

        /// <summary>
        /// Removes the entry from the returns list, optionally deletes the file, and raises
        /// TaxReturnDeleted either way. Only a failed file delete makes the result false. Arguments
        /// of another type do nothing and return true.
        /// </summary>
        private object DeleteTaxReturnHandler(object sender, EventArgs ea)
        {
            bool success = true;

            DeleteTaxReturnEventArgs e = ea as DeleteTaxReturnEventArgs;
            if (e != null)
            {
                TaxReturnService.Instance.DeleteReturn(e.FileName, e.TemplateId);

                if (e.FileDelete)
                {
                    try
                    {
                        File.Delete(e.FileName);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance().Error(ex);

                        success = false;
                    }
                }
                if (TaxReturnDeleted != null)
                {
                    TaxReturnDeleted(this, ea);
                }
            }

            return success;
        }

        /// <summary>
        /// Shows the credentials dialog, then asks the container service to add or update the
        /// password on the active return. Without a service or a return it returns false, whatever
        /// happened in the dialog. The menu-click metric is sent either way.
        /// </summary>
        public bool ModifyCredentials()
        {
            TaxFileFormat latestTaxFileFormat = Factory.Ioc.TryResolve<ITaxReturnService>().GetLatestTaxFileFormat();
            bool passwordAddedOrUpdated = false;
            ModifyCredentialsView modCredPrompt = new ModifyCredentialsView();
            IDialogPrompt prompt = new WpfDialogPromptProxy(modCredPrompt);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", prompt, new EventArgs());
            if (this.taxContainerPersistenceService != null && 
                this.ActiveTaxReturn != null)
            {
                passwordAddedOrUpdated = this.taxContainerPersistenceService.AddPasswordToTaxContainerReturn(this.ActiveTaxReturn);
            }

            ApplicationUtils.SendMenuItemClickedMetrics(new Dictionary<string, string> { { "MenuName", "Password" }, { "FileFormat", latestTaxFileFormat.ToString() } });

            return passwordAddedOrUpdated;
        }

        /// <summary>
        /// Shows the credential prompt with the file name and any earlier credentials. On
        /// acceptance it copies the entered credentials back through the ref parameter.
        /// </summary>
        internal bool PromptForCredentials(ref AuthenticationContext authContext)
        {
            if (authContext == null)
            {
                throw new ArgumentNullException("authContext");
            }
            PromptForCredentialsViewModel viewModel = new PromptForCredentialsViewModel(authContext.FileName, authContext.Credentials);
            PromptForCredentialsView promptForCredentialsView = new PromptForCredentialsView(viewModel);
            IDialogPrompt prompt = new WpfDialogPromptProxy(promptForCredentialsView);

            object authSucceeded = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", prompt, new EventArgs());
            // Only a reply of true accepts. False or null rejects and leaves authContext
            // unchanged.
            if (authSucceeded != null && ((bool?)authSucceeded).GetValueOrDefault() && ((bool?)authSucceeded).HasValue)
            {
                authContext.Credentials = viewModel.Credentials;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the opened file's name when there is one. Otherwise it fills the configured pattern
        /// with payer and template values. It returns an empty string when the pattern is missing
        /// or a service exception occurs; other exceptions propagate.
        /// </summary>
        internal string DefaultFileName()
        {
            // defaulting file name to persistence name, if the file is opened
            if (!string.IsNullOrEmpty(this.ActiveTaxReturn.PersistenceName))
            {
                return Path.GetFileNameWithoutExtension(this.ActiveTaxReturn.PersistenceName);
            }

            string fileName = string.Empty;

            try
            {
                IBaseConfiguration wntaConfig = ConfigManager.GetConfiguration(KernelConfig.ConfigConst.WntaConfiguration);
                string namePattern = wntaConfig.GetString("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.DefaultFileNamePattern", string.Empty);

                if (!string.IsNullOrEmpty(namePattern))
                {
                    string lastName = string.Empty;
                    string firstName = string.Empty;
                    string firstInitial = string.Empty;
                    string businessName = string.Empty;

                    TaxPayerInfo taxPayerInfo = myTaxService.GetTaxPayer(new TaxReturnProjectContext(this.ActiveTaxReturn));
                    // Only the first payer is read. With no payers, every name token becomes
                    // empty.
                    if (taxPayerInfo.Payer.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(taxPayerInfo.Payer[0].BusinessName))
                        {
                            businessName = taxPayerInfo.Payer[0].BusinessName;
                        }
                        if (!string.IsNullOrEmpty(taxPayerInfo.Payer[0].LastName))
                        {
                            lastName = taxPayerInfo.Payer[0].LastName;
                        }
                        if (!string.IsNullOrEmpty(taxPayerInfo.Payer[0].FirstName))
                        {
                            firstName = taxPayerInfo.Payer[0].FirstName;
                        }

                        // With no last name, the whole first name fills the initial token;
                        // otherwise its first letter does, so first name "Ab" gives "A".
                        if (string.IsNullOrEmpty(lastName))
                        {
                            firstInitial = firstName;
                        }
                        else if (!string.IsNullOrEmpty(firstName) && firstName.Length > 0)
                        {
                            firstInitial = firstName.Substring(0, 1);
                        }
                    }

                    string tmplName = taxPayerInfo.Payee.Template.ShortName;
                    string tmplYear = taxPayerInfo.Payee.Template.TaxYear;
                    string tmplReturnType = taxPayerInfo.Payee.Template.ReturnType;

                    // A token with a leading underscore adds a space before its value only when
                    // the value is non-empty. For first name "Ab" and last name "Cd",
                    // "{LastName}{_FirstName}" gives "Cd Ab", and with no first name just "Cd".
                    StringBuilder builder = new StringBuilder(namePattern);
                    builder.Replace("{LastName}", lastName);
                    builder.Replace("{_LastName}", string.IsNullOrEmpty(lastName) ? "" : " " + lastName);
                    builder.Replace("{FirstName}", firstName);
                    builder.Replace("{_FirstName}", string.IsNullOrEmpty(firstName) ? "" : " " + firstName);
                    builder.Replace("{FirstInitial}", firstInitial);
                    builder.Replace("{_FirstInitial}", string.IsNullOrEmpty(firstInitial) ? "" : " " + firstInitial);
                    builder.Replace("{BusinessName}", businessName);
                    builder.Replace("{_BusinessName}", string.IsNullOrEmpty(businessName) ? "" : " " + businessName);
                    builder.Replace("{ReturnName}", tmplName);
                    builder.Replace("{ReturnType}", tmplReturnType);
                    builder.Replace("{_ReturnType}", string.IsNullOrEmpty(tmplReturnType) ? "" : " " + tmplReturnType);
                    builder.Replace("{TaxYear}", tmplYear);
                    // Characters not allowed in file names are dropped, and a slash becomes " & ",
                    // so business name "A/B" gives "A & B".
                    builder.Replace("\\", "");
                    builder.Replace("/", " & ");
                    builder.Replace(":", "");
                    builder.Replace("*", "");
                    builder.Replace("?", "");
                    builder.Replace("\"", "");
                    builder.Replace("<", "");
                    builder.Replace(">", "");
                    builder.Replace("|", "");


                    fileName = builder.ToString();
                }
                else
                {
                    Logger.Instance().Error(string.Format("Missing Default File Name Pattern '{0}' entry in WNTA Configuration", "Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.DefaultFileNamePattern"));
                }
            }
            catch (ServiceOperationException e)
            {
                Logger.Instance().Error(e);
            }

            return fileName;
        }

        /// <summary>
        /// Turns a kernel save request into the UI SaveTaxReturn command with the target, Save As
        /// flag and format. It treats a null reply as success and throws on arguments of the wrong
        /// type.
        /// </summary>
        internal object SaveTaxReturnServiceCommandHandler(object sender, EventArgs eventArgs)
        {
            Logger.Instance().Info("FileIO.TaxReturnUseCaseController.SaveTaxReturnServiceCommandHandler");

            SaveTaxReturnDocumentEventArgs documentEventArg = eventArgs as SaveTaxReturnDocumentEventArgs;

            //verify we have the required data, throw if we do not
            if (documentEventArg == null)
            {
                throw new ArgumentNullException("eventArgs", "SaveTaxReturnServiceCommandHandler() ==> EventArgs should be of type SaveTaxReturnDocumentEventArgs");
            }

            //load data into local EventArgs we will use this to save return
            SaveTaxReturnEventArgs args = new SaveTaxReturnEventArgs()
            {
                IsTaxMLReturn = documentEventArg.SaveAsFormat == TaxDocumentFormat.TaxML,
                TaxReturn = documentEventArg.TaxReturn,
                TargetFileName = documentEventArg.TargetFileName,
                SaveAs = documentEventArg.SaveAs,
            };

            //declare a variable to hold the outcome of the save
            object saved = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.SaveTaxReturn", this, args);

            // it's legal for no one to be listening
            bool success = saved == null || (bool?)saved == true;

            return success;
        }

        /// <summary>
        /// Saves a return: it first credits prep time and may ask for a password, then picks the
        /// format and target, asking for a location when needed. The loop persists and retries once
        /// on a container IO error. It returns true on success or when closing removed the return,
        /// false on cancel or failure, and throws on bad arguments or no return.
        /// </summary>
        private object SaveTaxReturnHandler(object sender, EventArgs ea)
        {
            Logger.Instance().Info("FileIO.TaxReturnUseCaseController.SaveTaxReturnHandler.StartSave");
            IBaseConfiguration config;
            bool busyEnabled;

            try
            {
                config = ConfigManager.GetConfiguration(KernelConfig.ConfigConst.WntaConfiguration);
                // The prep-time update runs only when this configuration flag is true, which is
                // also the default. Any failure in it is logged, and the save goes on.
                busyEnabled = config.GetBoolean(ApplicationUtils.IsIRSSchemaSupported, true);

                if (busyEnabled)
                {
                    ITaxDataModelService tdmService = Factory.Ioc.TryResolve<ITaxDataModelService>();
                    if (tdmService != null)
                    {
                        long timeWasted = PerformanceTracking.SessionElapsedTime("Time Spent Without Save");
                        // Only whole minutes are added. For example, 150000 ms unsaved plus 0 ms
                        // residual is over a minute, so 2 minutes are added to PREPTIME; a stored
                        // 10 becomes "000012".
                        if (timeWasted + ResidualMilliSeconds > TaxReturnUseCaseController.MillisecondsInMinute)
                        {
                            int prepTime = 0;
                            int.TryParse(tdmService.GetFormFieldValue("FEFHDSUM", "PREPTIME", 0), out prepTime);

                            int time = (int)TimeSpan.FromMilliseconds(timeWasted + TaxReturnUseCaseController.ResidualMilliSeconds).TotalMinutes;
                            prepTime += time;
                            tdmService.SetFormFieldValue("FEFHDSUM", "PREPTIME", 0, prepTime.ToString().PadLeft(6, '0'));

                            // The part short of a minute is kept: 150000 - 2 × 60000 = 30000 ms
                            // carries into the next save, and the timer restarts.
                            TaxReturnUseCaseController.ResidualMilliSeconds = timeWasted + TaxReturnUseCaseController.ResidualMilliSeconds - time * TaxReturnUseCaseController.MillisecondsInMinute;
                            PerformanceTracking.RestartTimer("Time Spent Without Save");
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("TaxReturnUseCaseController::SaveTaxReturnHandler: Failed to update the PREPTIME for the IRS Schema" + ex);
            }

            bool forcedToAddPassword;
            // The password dialog is offered at most twice, counted on the persistence service.
            // When the forced flag is on, declining it cancels the save before progress or timing
            // starts.
            if (taxContainerPersistenceService.ShowPasswordDialog() && taxContainerPersistenceService.PswdReminderCount < 2)
            {
                forcedToAddPassword = ConfigManager.GetBoolean(KernelConfig.ConfigConst.WntaConfiguration, ForcedToAddPassword, false);
                taxContainerPersistenceService.PswdReminderCount++;
                if (!ModifyCredentials())
                {
                    if (forcedToAddPassword) // Password is mandatory
                        return false;
                }
            }
            PerformanceTracking.Start("Save Tax Return");

            // The argument checks come after the prep-time and password steps, so those steps run
            // even when the arguments are invalid.
            if (ea == null)
            {
                throw new ArgumentNullException("ea");
            }

            SaveTaxReturnEventArgs args = ea as SaveTaxReturnEventArgs;
            if (args == null)
            {
                throw new ArgumentNullException("ea");
            }

            IFuegoService fuegoService = Factory.Ioc.TryResolve<IFuegoService>();
            if (fuegoService != null)
            {
                fuegoService.Save();
            }

            TaxFileFormat fileFormat;
            if (args.IsTaxMLReturn)
            {
                fileFormat = TaxFileFormat.TaxML;
            }
            else
            {
                fileFormat = Factory.Ioc.TryResolve<ITaxReturnService>().GetLatestTaxFileFormat();
            }

            Logger.Instance().Info("FileIO.TaxReturnUseCaseController.SaveTaxReturnHandler --> TaxFileFormat: " + fileFormat.ToString());

            // A return given in the arguments only supplies the target path and satisfies the null
            // check. The persist context below is always built from ActiveTaxReturn.
            TaxReturnProject returnInfo = args.TaxReturn == null ? this.ActiveTaxReturn : args.TaxReturn;

            if (returnInfo == null)
            {
                throw new InvalidOperationException("No Active Tax Return");
            }

            string targetFilePath = returnInfo.PersistenceName;

            #region check if we need to prompt for Save return location and name
            bool alwaysDoSaveAs = false;
            // A return that was never saved, or an explicit Save As, asks for a location. The
            // project is first persisted with an empty path, and a service failure in that step is
            // only logged.
            if (string.IsNullOrEmpty(targetFilePath) || args.SaveAs)
            {
                alwaysDoSaveAs = true;
                // persist the intermediate taxreturn project to allow save return file dialog to complete
                try
                {
                    PersistTaxReturnProjectContext presaveContext = new PersistTaxReturnProjectContext(this.ActiveTaxReturn, string.Empty);
                    myTaxService.PersistTaxReturnProject(presaveContext);
                }
                catch (ServiceOperationException servEx)
                {
                    Logger.Instance().Error("Attempting to PreSave before Save As", servEx);
                }
                //prompt for save file names
                SaveFileDialog dlg = this.InitializeSaveFileDialog(fileFormat);
                // The dialog offers the target name from the arguments, or else DefaultFileName.
                dlg.FileName = string.IsNullOrEmpty(args.TargetFileName) ? this.DefaultFileName() : args.TargetFileName;
                CommonDialogPromptProxy prompt = new CommonDialogPromptProxy(dlg);
                object action = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", prompt, new EventArgs());
                if (action != null && DialogResult.OK == (DialogResult)action)
                {
                    targetFilePath = dlg.FileName;
                }
                else
                    return false;
            }
            #endregion

            Logger.Instance().Info("FileIO.TaxReturnUseCaseController.SaveTaxReturnHandler --> TargetFilePath: " + targetFilePath ?? String.Empty);

            bool attemptedToRetrySaveAfterIOExceptionInTaxContainer = false;
            while (true)
            {
                try
                {
                    this.ShowProgress(UserPrompts.ProgressSavingReturn);

                    PersistTaxReturnProjectContext context = new PersistTaxReturnProjectContext(this.ActiveTaxReturn, targetFilePath);
                    context.IsSaveNewReturnOrSaveAs = alwaysDoSaveAs;

                    // TaxCsv saves through the container service; legacy and TaxML save through
                    // the tax service, with the TaxML flag set on the context.
                    if (fileFormat == TaxFileFormat.TaxCsv)
                    {
                        Logger.Instance().Info("FileIO.TaxReturnUseCaseController.SaveTaxReturnHandler.StartingSaveInTaxContainer");
                        this.ActiveTaxReturn = this.taxContainerPersistenceService.PersistTaxReturnProject(context);
                        Logger.Instance().Info("FileIO.TaxReturnUseCaseController.SaveTaxReturnHandler.CompletedSaveInTaxContainer");
                    }
                    else
                    {
                        Logger.Instance().Info("FileIO.TaxReturnUseCaseController.SaveTaxReturnHandler.StartingSaveInBinary");
                        context.IsTaxMLFile = args.IsTaxMLReturn;
                        this.ActiveTaxReturn = myTaxService.PersistTaxReturnProject(context);
                        Logger.Instance().Info("FileIO.TaxReturnUseCaseController.SaveTaxReturnHandler.CompletedSaveInBinary");
                    }

                    //if closing, then we do not need to continue the save process
                    if (this.myClosing && this.ActiveTaxReturn == null)
                    {
                        return true;
                    }
                    // notify everyone interested that the return was saved
                    this.TaxReturnSaved(this, new TaxReturnSavedEventArgs(this.ActiveTaxReturn));
                    Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Quaroria.Kernel.ServiceEvents.TaxReturnSaved", this,
                        new SaveTaxReturnDocumentEventArgs() { TaxReturn = this.ActiveTaxReturn, SaveAs = args.SaveAs });

                    // The saved file's folder becomes the starting folder for later dialogs.
                    DefaultDirectory = context.PersistenceName;

                    this.CloseProgress();

                    //trigger metrics for file save
                    this.SendMetricsForFileIOSave(PerformanceTracking.Stop("Save Tax Return"), fileFormat, attemptedToRetrySaveAfterIOExceptionInTaxContainer);
                    return true;
                }
                catch (PersistenceException pEx)
                {
                    Logger.Instance().Error(pEx);
                    // One retry on a container IO error: a temporary legacy copy is saved, the
                    // thread sleeps three seconds, and the loop saves again. A second IO error
                    // goes to the alert, with progress still shown until then.
                    if (pEx.ContainerExceptionErrorCode == ContainerErrorCodes.IOExceptionWhileSave && !attemptedToRetrySaveAfterIOExceptionInTaxContainer)
                    {
                        Logger.Instance().Info("FileIO.TaxReturnUseCaseController.SaveTaxReturnHandler.PersistenceException.Retry");
                        this.SendMetricsForFileIORetry(fileFormat);
                        attemptedToRetrySaveAfterIOExceptionInTaxContainer = true;
                        this.SaveTempLegacyFileToReleaseFileHandleForOpenedLegacyTaxFile();
                        Thread.Sleep(3000);
                        continue;
                    }
                    this.CloseProgress();
                    AlertEventArgs alertEventArgs = CreateAlertEventArgsForSave(pEx.ContainerExceptionErrorCode);
                    bool isAutoFailOverEnabled = this.IsValidErrorCodeForAutoFailOver(alertEventArgs.LegacyError);
                    if (isAutoFailOverEnabled)
                    {
                        //if autofailover is enabled log metrics
                        this.SendMetricsForTaxContainerFailOver("FileIOAutoFailOverSave");
                        //if autofailover is enabled log problem report
                        Dictionary<string, string> infoProperties = new Dictionary<string, string>
                        {
                            {"BackgroundException", "True"}, 
                            { "Feature", "TaxContainer" }, 
                            { "Operation", "Save" }, 
                            { "HResult", GetHResultFromException(pEx) }
                        };
                        long errorCode = ProblemReporterService.Instance.SendReportInBackground(this, pEx, "TaxContainer", infoProperties);
                        //if autofailover is enabled log metrics new event - TaxContainerFileSaveException with error code from problem report service
                        SendMetricsForException(pEx, "TaxContainerFileSaveException", errorCode);

                    }
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, alertEventArgs);
                    return false;
                }
                catch (ServiceOperationException soEx)
                {
                    // display common UI for service exceptions
                    this.CloseProgress();
                    Logger.Instance().Error(soEx);
                    // The prompt is rebuilt below as the save-failed heading, a blank line, and
                    // the text for the code.
                    AlertEventArgs alertEventArgs = new AlertEventArgs(UserPrompts.FailSaveReturnUnkownReason, MessageBoxButtons.OK, MessageBoxIcon.Warning)
                    {
                        LegacyError = soEx.LegacyCode
                    };
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("{0}{1}{2}", UserPrompts.SaveFailed, Environment.NewLine, Environment.NewLine);
                    switch ((ExceptonCodes)soEx.Code)
                    {
                        case ExceptonCodes.ReadOnlyFile:
                            sb.AppendFormat("{0}", UserPrompts.SaveReadOnlyFile);
                            break;
                        case ExceptonCodes.DiskFull:
                            sb.AppendFormat("{0}", UserPrompts.SaveDiskFull);
                            break;
                        case ExceptonCodes.NullFileWhileSave:
                            sb.AppendFormat("{0}", UserPrompts.NullFileWhileSave);
                            Logger.Instance().Error("Encountered NULL File during while saving file");
                            // A null file during save is also sent to the problem reporter in the
                            // background, with the HResult read from the exception.
                            Dictionary<string, string> infoProperties = new Dictionary<string, string>
                            {
                                {"BackgroundException", "True"}, 
                                { "Feature", "Save" }, 
                                { "HResult", GetHResultFromException(soEx) }
                            };
                            Intuit.Dalvevik.Quaroria.Service.Reporter.ProblemReporterService.Instance.SendReportInBackground(this, soEx, "Save", infoProperties);

                            break;
                        default:
                            sb.AppendFormat("{0}", UserPrompts.FailSaveReturnUnkownReason);
                            break;
                    }
                    alertEventArgs.Prompt = sb.ToString();

                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, alertEventArgs);
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads the HResult property by reflection, including non-public properties, and returns
        /// it as text. It returns "0" when no such property exists or reading it fails.
        /// </summary>
        private string GetHResultFromException(Exception ex)
        {
            var hresult = "0";
            try
            {
                var property = ex.GetType()
                        .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(z => z.Name.Equals("HResult"))
                        .FirstOrDefault();

                if(property!= null)
                {
                    hresult = Convert.ToString(property.GetValue(ex, null));
                }
            }catch(Exception evex)
            {
                Logger.Instance().Error(evex);
            }

             return hresult;
        }

        /// <summary>
        /// Maps a container save error to alert text and a legacy code. The IO-error case also
        /// sends a lock metric while the alert is built, so calling this has a side effect. Unknown
        /// codes get the try-again text and the generic save code.
        /// </summary>
        private AlertEventArgs CreateAlertEventArgsForSave(ContainerErrorCodes containerErrorCodes)
        {
            string message = UserPrompts.TaxContainerSaveErrorTryAgain;
            int legacyErrorCode;
            switch (containerErrorCodes)
            {
                case ContainerErrorCodes.DirectoryNotFound:
                    message = UserPrompts.TaxContainerSaveDirectoryNotFoundMessage;
                    legacyErrorCode = ErrorCodeForTaxContainerDirectoryNotFoundException;
                    break;
                case ContainerErrorCodes.FileNotFound:
                    message = UserPrompts.TaxContainerSaveDirectoryNotFoundMessage;
                    legacyErrorCode = ErrorCodeForTaxContainerFileNotFoundException;
                    break;
                case ContainerErrorCodes.GenericFileIOException:
                    message = UserPrompts.TaxContainerSaveDirectoryNotFoundMessage;
                    legacyErrorCode = ErrorCodeForTaxContainerSaveGenericFileIOException;
                    break;
                case ContainerErrorCodes.DiskFull:
                    message = UserPrompts.SaveFailed + Environment.NewLine + Environment.NewLine + UserPrompts.SaveDiskFull;
                    legacyErrorCode = ErrorCodeForTaxContainerSaveDiskNoSpaceException;
                    break;
                case ContainerErrorCodes.ReadOnlyFile:
                    message = UserPrompts.SaveReadOnlyFile;
                    legacyErrorCode = ErrorCodeForTaxContainerUnauthorizedException;
                    break;
                case ContainerErrorCodes.IOExceptionWhileSave:
                    SendMetricsForException("TaxContainerFileSaveLockException");
                    message = UserPrompts.TaxContainerSaveFileLockMessage;
                    legacyErrorCode = ErrorCodeForTaxContainerSaveFileLockException;
                    break;
                case ContainerErrorCodes.DiskCorruptionWhileSave:
                    message = UserPrompts.TaxContainerSaveFileDiskCorruptMessage;
                    legacyErrorCode = ErrorCodeForTaxContainerSaveFileDiskCorruptException;
                    break;
                default:
                    legacyErrorCode = ErrorCodeForTaxContainerSaveException;
                    break;
            }
            AlertEventArgs alertEventArgs = new AlertEventArgs(message, MessageBoxButtons.OK, MessageBoxIcon.Warning){ LegacyError = legacyErrorCode};
            return alertEventArgs;
        }

        /// <summary>
        /// True means eligible for failover reporting. Every dedicated open and save code listed
        /// returns false; any other value, including the generic open and save codes, returns true.
        /// </summary>
        private bool IsValidErrorCodeForAutoFailOver(int errorCode)
        {
            bool isValidErrorCode = true;
            switch (errorCode)
            {
                case TaxReturnUseCaseController.ErrorCodeForTaxContainerOpenInvalidFileExtensionException:
                case TaxReturnUseCaseController.ErrorCodeForTaxContainerOpenInvalidXSDException:
                case TaxReturnUseCaseController.ErrorCodeForTaxContainerFileNotFoundException:
                case TaxReturnUseCaseController.ErrorCodeForTaxContainerOpenInvalidMACResourceFile:
                case TaxReturnUseCaseController.ErrorCodeForTaxContainerDirectoryNotFoundException:
                case TaxReturnUseCaseController.ErrorCodeForTaxContainerSaveDiskNoSpaceException:
                case TaxReturnUseCaseController.ErrorCodeForTaxContainerUnauthorizedException:
                case TaxReturnUseCaseController.ErrorCodeForTaxContainerSaveGenericFileIOException:
                case TaxReturnUseCaseController.ErrorCodeForTaxContainerSaveFileLockException:
                case TaxReturnUseCaseController.ErrorCodeForTaxContainerSaveFileDiskCorruptException:
                    isValidErrorCode = false;
                    break;
            }
            return isValidErrorCode;
        }

        /// <summary>
        /// Asks the folder-permission helper about DefaultDirectory. A thrown system exception, or
        /// a returned error message, gives false; a message is also shown as an alert.
        /// </summary>
        private bool DefaultDirectoryHasPermissions()
        {
            bool hasPermissions = true;


            string errorMessage = string.Empty;
            try
            {
                errorMessage = Intuit.Dalvevik.Map.SystemFix.FolderPermissions.EnsureFolderPermissions(DefaultDirectory);
            }
            catch (SystemException e)
            {
                Logger.Instance().Error(string.Format("SaveTaxReturnHandler can't ensure folder permissions for default directory %1", DefaultDirectory), e);
                hasPermissions = false;
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                AlertEventArgs alertEventArgs = new AlertEventArgs(errorMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                alertEventArgs.LegacyError = 113;

                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, alertEventArgs);
                hasPermissions = false;
            }

            return hasPermissions;
        }

        /// <summary>
        /// Starts in DefaultDirectory when its permissions check passes, otherwise in the documents
        /// folder. The permission check may show an alert before the dialog appears.
        /// </summary>
        private SaveFileDialog InitializeSaveFileDialog(TaxFileFormat fileFormat)
        {
            bool hasPermissions = this.DefaultDirectoryHasPermissions();

            SaveFileDialog sfDialog = new SaveFileDialog()
            {
                SupportMultiDottedExtensions = true,
                InitialDirectory = hasPermissions ? TaxReturnUseCaseController.DefaultDirectory : Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                Title = UserPrompts.SaveDialogTitle,
                ValidateNames = true
            };

            // Legacy and container files share the tax extension and filter; TaxML gets its own.
            // Any other format leaves the dialog without a filter.
            switch (fileFormat)
            {
                case TaxFileFormat.Legacy:
                case TaxFileFormat.TaxCsv:
                    sfDialog.DefaultExt = DefaultExtension;
                    sfDialog.Filter = SaveDialogFilter;
                    break;
                case TaxFileFormat.TaxML:
                    sfDialog.DefaultExt = DefaultTaxMlExtension;
                    sfDialog.Filter = SaveTaxMLDialogFilter;
                    break;
            }

            return sfDialog;
        }

        /// <summary>
        /// Builds a diagnostic copy through the diagnostic service. With a return on screen it
        /// names the copy after DefaultFileName; otherwise it asks for a saved file and names the
        /// copy after it. Cancelling the chooser returns false, and a service exception shows an
        /// alert and returns false.
        /// </summary>
        internal object SaveSanitizedTaxReturnHandler(object sender, EventArgs ea)
        {
            PersistTaxReturnProjectContext context = null;

            if (ea == null)
            {
                throw new ArgumentNullException("ea");
            }

            SaveTaxReturnEventArgs args = ea as SaveTaxReturnEventArgs;
            if (args == null)
            {
                throw new ArgumentNullException("ea");
            }

            if (args.TaxReturn != null) //i.e. Tax return is opened on UI.
            {
                // The copy goes to DefaultDirectory under the formatted sanitized name plus the
                // diagnostic extension.
                string directoryPath = DefaultDirectory + "\\" +
                    String.Format(UserPrompts.DefaultSanitizedFileName, Path.GetFileNameWithoutExtension
                    (this.DefaultFileName())) + "." + DefaultSanitizedExtension;
                // The context uses ActiveTaxReturn; the return in the arguments only selects this
                // branch.
                context = new PersistTaxReturnProjectContext(this.ActiveTaxReturn, directoryPath);
            }
            else
            {
                string targetFilePath = ChooseSavedTaxFile();
                if (targetFilePath == null) return false;

                String targetFilePath2 = DefaultDirectory + "\\" +
                   String.Format(UserPrompts.DefaultSanitizedFileName, Path.GetFileNameWithoutExtension(targetFilePath)) + "." + DefaultSanitizedExtension;

                // For a file on disk, the context carries the runtime, the source file and the
                // target name.
                context = new PersistTaxReturnProjectContext(myTaxService.ActiveRuntime, targetFilePath, targetFilePath2);
            }

            try
            {
                IDiagnosticService diag = Factory.Ioc.Resolve<IDiagnosticService>();
                diag.showDialogForDiagnosticFeature(context);
            }
            catch (ServiceOperationException soEx)
            {
                // display common UI for service exceptions
                Logger.Instance().Error(soEx);
                AlertEventArgs alertEventArgs = new AlertEventArgs(UserPrompts.FailSaveReturnUnkownReason, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, alertEventArgs);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks for a saved return with the same settings as the open dialog. It returns null on
        /// cancel.
        /// </summary>
        internal string ChooseSavedTaxFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = DefaultDirectory;
            fileDialog.DefaultExt = DefaultExtension;
            fileDialog.Filter = SaveDialogFilter;
            fileDialog.Title = UserPrompts.OpenDialogTitle;
            fileDialog.SupportMultiDottedExtensions = true;
            fileDialog.ValidateNames = true;
            CommonDialogPromptProxy prompt = new CommonDialogPromptProxy(fileDialog);
            object result = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", prompt, new EventArgs());
            if (result != null && DialogResult.OK == (DialogResult)result)
            {
                return fileDialog.FileName;
            }
            return null;
        }

        /// <summary>
        /// First step of closing: returns null when closing may go on and false when the user
        /// cancels the save prompt. Setting CloseWithoutPromptingForSave skips the prompt.
        /// </summary>
        private object TaxReturnClosingHandler(object sender, EventArgs ea)
        {
            TaxReturnClosingEventArgs args = ea as TaxReturnClosingEventArgs;
            bool suppressPrompt = false;
            if (args != null && args.CloseWithoutPromptingForSave)
            {
                suppressPrompt = true;
            }
            // Set around the prompt so a save started from it knows a close is in progress.
            this.myClosing = true;
            if (ActiveTaxReturn != null && !suppressPrompt && !this.PromptAndSaveTaxReturn())
            {
                this.myClosing = false;
                return false;
            }
            this.myClosing = false;
            return null;
        }
        /// <summary>
        /// Prompts the user when e-filing of the state returns has not been finished.
        /// </summary>
        /// <returns></returns>
        private bool PromptEFNotFinished()
        {
            if (ActiveTaxReturn == null)
            {
                return true;
            }

            TaxReturnProject mainTaxReturn = myTaxService.ActiveTaxReturnProject;

            IList<ReturnStatus> statuses = myTaxService.GetReturnStatuses(new TaxReturnProjectContext(ActiveTaxReturn));
            bool stateEreps = false;
            int statesNotComplete = 0;
            int completeStates = 0;
            // stateEreps becomes true when a federal return is not e-filed and then stays true.
            // statesNotComplete counts state or local returns without IsPaidIncluded;
            // completeStates counts those among them that are paid but not e-filed.
            foreach (ReturnStatus item in statuses)
            {
                if ((item.Template.AgencyScope == GroupTemplate.AgencyScopeType.Federal) && !stateEreps)
                {
                    stateEreps = !item.EFiled;
                }

                if (!item.IsPaidIncluded && (item.Template.AgencyScope != GroupTemplate.AgencyScopeType.Federal))
                {
                    statesNotComplete++;

                    if (!item.EFiled && item.EFiledPaid)
                        completeStates++;
                }
            }

            // No prompt is needed when the active return is the service's project and no state is
            // paid but unfiled.
            if (mainTaxReturn != null && mainTaxReturn.Equals(ActiveTaxReturn) && completeStates == 0)
            {
                return true;
            }

            string strMessage = string.Empty;

            // An unfiled federal return selects the combined message; otherwise the message is
            // singular only when exactly one state is incomplete.
            if (stateEreps)
            {
                strMessage = UserPrompts.EFIncompleteFedandState;
            }
            else
            {
                strMessage = statesNotComplete == 1 ? UserPrompts.EFIncompleteState : UserPrompts.EFIncompleteStates;
            }


            AlertEventArgs args = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this,
                new AlertEventArgs(strMessage, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) as AlertEventArgs;
            // OK continues and Cancel stops; any other reply, or no reply, counts as continue.
            if (args != null)
            {
                switch (args.Result)
                {
                    case DialogResult.OK:
                        return true;
                    case DialogResult.Cancel:
                        return false;
                }
            }
            return true;
        }

        #region Core Dependencies

        /// <summary>
        /// Returns true when the caller may replace or close the current return. If the controller
        /// still holds a return the service no longer has, the reference is cleared and false is
        /// returned. An e-file warning that is cancelled also returns false.
        /// </summary>
        private bool PromptAndSaveTaxReturn()
        {
            if (this.ActiveTaxReturn != null && this.myTaxService.ActiveTaxReturnProject == null)
            {
                this.ActiveTaxReturn = null;
            }
            else if (this.PromptEFNotFinished())
            {
                return this.PromptAndSaveTaxReturn_Normal();
            }

            return false;
        }
        /// <summary>
        /// Returns true when nothing needs saving or the user answers No. Yes returns the result of
        /// the save; Cancel, no reply or no active return gives false.
        /// </summary>
        private bool PromptAndSaveTaxReturn_Normal()
        {
            //if return has been modified, then prompt to save
            if (ActiveTaxReturn != null)
            {
                TaxReturnProject mainTaxReturn = myTaxService.ActiveTaxReturnProject;
                if (mainTaxReturn != null && mainTaxReturn.Equals(ActiveTaxReturn) && !mainTaxReturn.Dirty)
                {
                    return true;
                }

                AlertEventArgs args = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this,
                    new AlertEventArgs(UserPrompts.SaveFile, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) as AlertEventArgs;
                if (args != null)
                {
                    switch (args.Result)
                    {
                        case DialogResult.No:
                            return true;
                        case DialogResult.Yes:
                            // user made changes, save it
                            return (bool)this.SaveTaxReturnHandler(this, new SaveTaxReturnEventArgs());
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs when the app asks to exit. If the close step returns null, the close is allowed, so
        /// the teardown is published with the exit flag. The close result is returned, so false
        /// stops the exit.
        /// </summary>
        private object OkToExitApplication(object sender, EventArgs args)
        {
            object result = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.CloseTaxReturn", this,
                            new TaxReturnClosingEventArgs());
            if (result == null)
            {
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.TaxReturnClosed", this,
                            new TaxReturnClosedEventArgs(true));
            }
            return result;
        }

        /// <summary>
        /// Second step of closing: puts the closing return into the event arguments, shuts down the
        /// Fuego service, raises TaxReturnClosed, and then deletes the project and temporary files.
        /// It always returns null; a failure to delete the project is only logged.
        /// </summary>
        private object CloseTaxReturnHandler(object sender, EventArgs e)
        {
            Logger.Instance().Info("FileIO.TaxReturnUseCaseController.CloseTaxReturnHandler");

            TaxReturnClosedEventArgs closeArgs = e as TaxReturnClosedEventArgs;
            if (closeArgs != null)
            {
                closeArgs.TaxReturn = this.ActiveTaxReturn;
            }

            IFuegoService fuegoService = Factory.Ioc.TryResolve<IFuegoService>();
            if (fuegoService != null)
            {
                fuegoService.Shutdown();
            }

            this.TaxReturnClosed(this, closeArgs);
            Logger.Instance().Info("Force Garbage Collection, run after 1 seconds");
            // The forced collection runs one second later on the dispatcher, after the close has
            // returned. It collects, waits for finalizers and collects again, so objects freed by
            // finalizers are reclaimed too.
            if (this.garbageCollectorTimer == null)
            {
                this.garbageCollectorTimer = new DispatcherTimer();
                this.garbageCollectorTimer.Interval = new TimeSpan(0, 0, 1);
                this.garbageCollectorTimer.Tick += delegate (object gcSender, EventArgs gcArgs)
                {
                    this.garbageCollectorTimer.Stop();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                };
            }
            this.garbageCollectorTimer.Start();

            // The project is deleted after TaxReturnClosed, so handlers can still use it.
            if (this.ActiveTaxReturn != null)
            {
                try
                {
                    myTaxService.DeleteTaxReturnProject(new TaxReturnProjectContext(this.ActiveTaxReturn));
                }
                catch (ServiceOperationException servEx)
                {
                    Logger.Instance().Error("exception thrown deleting tax return project");
                    Logger.Instance().Error(servEx);
                }

                this.ActiveTaxReturn = null;
            }

            if (!string.IsNullOrEmpty(this.tempFilePathUsedForReleaseBinaryFileHandle))
            {
                Logger.Instance().Info(string.Format("FileIO.TaxReturnUseCaseController.CloseTaxReturnHandler Deleting temp file {0}", this.tempFilePathUsedForReleaseBinaryFileHandle));
                ZipContainerHelper.TryDelete(this.tempFilePathUsedForReleaseBinaryFileHandle);
                this.tempFilePathUsedForReleaseBinaryFileHandle = string.Empty;
            }

            // Clear all exported files
            SaveToPdfPrompt.CleanPreviewFiles();

            this.ClearAuthorizationTokens(closeArgs != null && closeArgs.IsTaxMLReturn);

            TaxContainerAuthenticationManager.Instance.ResetTaxContainerAuthenticationProperties();
            
            return null;
        }

        /// <summary>
        /// Signs out of the data store, single sign-on and backup scopes. This happens only for
        /// non-TaxML returns, when a user is signed in and cloud backup is enabled; errors are
        /// logged and swallowed.
        /// </summary>
        private void ClearAuthorizationTokens(bool isTaxMLReturn = false) 
        {
            try
            {
                if (!isTaxMLReturn)
                {
                    IAuthentication authenticationService = Factory.Ioc.Resolve<IAuthentication>();
                    //Initialize DataStore
                    TaxReturnDataStoreCFPFieldPersistenceService.Instance.Initialize();

                    if (!string.IsNullOrEmpty(authenticationService.GetCurrentUserId()) && (Factory.Ioc.TryResolve<ICloudStoreService>().IsBackupToCloudEnabled()))
                    {
                        //Set current User for datastore service - Set during Authentication and reset during signout.
                        TaxReturnDataStoreCFPFieldPersistenceService.Instance.Initialize();

                        //Sign out datastore scope token
                        authenticationService.SignOut(ScopeType.DataStore);

                        //Sign out sso scope token
                        authenticationService.SignOut(ScopeType.SSO);

                        //Sign out backup scope token
                        authenticationService.SignOut(ScopeType.Backup);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }

        /// <summary>
        /// Rebuilds the recent-returns menu from the most recently used returns. The menu item's
        /// MergeIndex must be set. With justRemove, it only clears the old entries.
        /// </summary>
        public void UpdateRecentFilesMenuItem(IMenuItem recentFiles, bool justRemove)
        {
            if (recentFiles == null)
            {
                throw new ArgumentNullException("recentFiles");
            }
            if (recentFiles.MergeIndex == -1)
            {
                // this needs to be set where data is persisted to control where new entries are added to the menu
                throw new InvalidOperationException("menu item MergeIndex must be set");
            }


            TaxReturnPresenter presenter = new TaxReturnPresenter();
            presenter.ExistingReturnSortComparer = new MostRecentlyUsedExistingReturnComparer();
            IList<ReturnInfo> recentReturns = presenter.GetExistingReturns();
            // clear all menu items after the merge point and setup the new recent and empty text 
            recentFiles.RemoveSiblings(recentFiles.MergeIndex);
            
            int count = 1;
            if (justRemove)
                return;
                        
            foreach (ReturnInfo item in recentReturns)
            {
                IMenuItem recentFileItem = recentFiles.NewMenuItem();
                recentFileItem.MergeIndex = recentFiles.MergeIndex;
                // The ampersand makes the number the item's keyboard access key; for example, the
                // first item shows "1" underlined.
                recentFileItem.Text = "&" + count + " " + item.DisplayName;
                recentFileItem.RegisterClick(OpenRecentFile);
                recentFileItem.Tag = item.FileName;
                recentFiles.InsertMenuItem(recentFiles.MergeIndex, recentFileItem);
                // show no more than 4 items in the MRU list
                if (++count > 4)
                    break;
            }

            // With no returns at all, a disabled placeholder item is added instead.
            if (recentReturns.Count == 0)
            {
                IMenuItem emptyMenuItem = recentFiles.NewMenuItem();
                emptyMenuItem.MergeIndex = recentFiles.MergeIndex;
                emptyMenuItem.Enabled = false;
                emptyMenuItem.Text = UserPrompts.RecentFileMenuText;
                recentFiles.InsertMenuItem(recentFiles.MergeIndex, emptyMenuItem);
            }
        }

        /// <summary>
        /// Opens the print window when a print manager is registered and returns true; otherwise it
        /// returns false.
        /// </summary>
        public object PrintTaxReturnHandler(object sender, EventArgs e)
        {
            IPrintManager printManager = Factory.Ioc.TryResolve<IPrintManager>();
            if (printManager != null)
            {
                printManager.ShowPrintWindow(PrintSelections.Nothing, false);
                return true;
            }
            return false;
        }

        public object SaveTaxReturnPDFHandler(object sender, EventArgs e)
        {
            IPrintManager printManager = Factory.Ioc.TryResolve<IPrintManager>();
            if (printManager != null)
            {
                printManager.ShowSaveWindow(PrintSelections.Nothing, false);
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// True when the copy scope has the state-copy or the local-copy flag. Each test masks one
        /// flag, so other flags in the scope do not matter.
        /// </summary>
        public bool CanRemoveGroupCopy()
        {
            bool canRemove = false;

            if (this.ActiveTaxReturn != null)
            {
                GroupCopyViewModel viewMdl = new GroupCopyViewModel(this.ActiveTaxReturn);

                GroupTemplate.AgencyScopeType copyScope = viewMdl.CopyAgencyScope;

                if ((copyScope & GroupTemplate.AgencyScopeType.StateCopy) == GroupTemplate.AgencyScopeType.StateCopy)
                {
                    canRemove = true;
                }
                if ((copyScope & GroupTemplate.AgencyScopeType.LocalCopy) == GroupTemplate.AgencyScopeType.LocalCopy)
                {
                    canRemove = true;
                }
            }

            return canRemove;
        }

        /// <summary>
        /// Returns the state-and-city prompt when the local-copy flag is set, otherwise the state
        /// prompt.
        /// </summary>
        public string RemoveGroupCopyPrompt()
        {
            string prompt = UserPrompts.RemoveState;
            if (this.ActiveTaxReturn != null)
            {
                GroupCopyViewModel viewMdl = new GroupCopyViewModel(this.ActiveTaxReturn);

                GroupTemplate.AgencyScopeType copyScope = viewMdl.CopyAgencyScope;

                if ((copyScope & GroupTemplate.AgencyScopeType.LocalCopy) == GroupTemplate.AgencyScopeType.LocalCopy)
                {
                    prompt = UserPrompts.RemoveStateCity;
                }
            }

            return prompt;
        }

        /// <summary>
        /// Valid unless the product configuration shows the missing-path problem checked in
        /// AnyLockedFileProblem.
        /// </summary>
        private bool IsFormsRelatedPathsValid()
        {
            return !this.AnyLockedFileProblem(KernelConfig.ConfigConst.ProductConfiguration);
        }

        /// <summary>
        /// Checks one configuration file and reports whether it blocks work. For the product
        /// configuration, a missing form or cache path is always a problem, and a locking program
        /// is named when one is found. For the wnta configuration, locking programs are searched
        /// only when the filter value is empty, and finding one is the problem. A problem shows an
        /// alert and files a problem report.
        /// </summary>
        private bool AnyLockedFileProblem(string configFile)
        {
            if (string.IsNullOrEmpty(configFile))
            {
                return false;
            }

            bool lockedFileProblem = false;
            string lockedFileMessage = string.Empty;
            string alertMessage = string.Empty;
            string problemReportMessage = string.Empty;
            List<Process> lockingProcesses = null;
            LockProcessFinder lockProcessFinder = new LockProcessFinder();

            if (configFile.Equals(KernelConfig.ConfigConst.ProductConfiguration))
            {
                IBaseConfiguration productConfig = ConfigManager.GetConfiguration(KernelConfig.ConfigConst.ProductConfiguration);
                string formPath = productConfig.GetString("EngineOptions.FormPath1", string.Empty);
                string cachePath = productConfig.GetString("EngineOptions.CachePath", string.Empty);

                if (string.IsNullOrEmpty(formPath) || string.IsNullOrEmpty(cachePath))
                {
                    ProgressEventArgs progressArgs = new ProgressEventArgs("", "Please Wait...");
                    progressArgs.Manual = true;
                    Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Quaroria.Kernel.ServiceEvents.Progress", this, progressArgs);

                    lockingProcesses = lockProcessFinder.GetProcessesLockingFile(productConfig.XmlFilePathProperty);
                    if (lockingProcesses != null && lockingProcesses.Count > 0)
                    {
                        lockedFileMessage = this.GetLockedFileMessage(lockingProcesses);
                        alertMessage = "TurboTax cannot load the installed tax forms. We cannot read the perwin.ini file because it is locked by another program.\n\n" + lockedFileMessage;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(formPath))
                        {
                            alertMessage = "TurboTax cannot load the installed tax forms. There may be a permission issue on the perwin.ini file.  We cannot read a value for key EngineOptions.FormPath1.\n\n";
                        }
                        else
                        {
                            alertMessage = "TurboTax cannot load the installed tax forms. There may be a permission issue on the perwin.ini file.  We cannot read a value for key EngineOptions.CachePath.\n\n";
                        }
                        alertMessage = alertMessage + "File location:\n" + productConfig.XmlFilePathProperty;
                    }

                    problemReportMessage = kLockedProductConfigurationFileMessage;
                    lockedFileProblem = true;
                    Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Quaroria.Kernel.ServiceEvents.Progress", this, new ProgressEventArgs());
                }
            }
            else if (configFile.Equals(KernelConfig.ConfigConst.WntaConfiguration))
            {
                IBaseConfiguration wntaConfig = ConfigManager.GetConfiguration(KernelConfig.ConfigConst.WntaConfiguration);
                string filterGroupTemplate = wntaConfig.GetString("Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.FilterGroupTemplate", string.Empty);

                if (string.IsNullOrEmpty(filterGroupTemplate))
                {
                    ProgressEventArgs progressArgs = new ProgressEventArgs("", "Please Wait...");
                    progressArgs.Manual = true;
                    Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Quaroria.Kernel.ServiceEvents.Progress", this, progressArgs);

                    lockingProcesses = lockProcessFinder.GetProcessesLockingFile(wntaConfig.XmlFilePathProperty);
                    Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Quaroria.Kernel.ServiceEvents.Progress", this, new ProgressEventArgs());
                }

                if (lockingProcesses != null && lockingProcesses.Count > 0)
                {
                    lockedFileMessage = this.GetLockedFileMessage(lockingProcesses);
                    if (!string.IsNullOrEmpty(lockedFileMessage))
                    {
                        alertMessage = kLockedWntaConfigurationFileMessage + "\n\n" + lockedFileMessage;
                        problemReportMessage = kLockedWntaConfigurationFileMessageForProblemReporter;
                    }
                    lockedFileProblem = true;
                }
            }

            if (lockedFileProblem)
            {
                Logger.Instance().Error("Locked File Problem: " + configFile);

                if (!string.IsNullOrEmpty(alertMessage))
                {
                    Logger.Instance().Error(alertMessage);
                    AlertEventArgs alertEventArgs = new AlertEventArgs(alertMessage);
                    alertEventArgs.Caption = "TurboTax";
                    alertEventArgs.Icon = MessageBoxIcon.Error;
                    alertEventArgs.Buttons = MessageBoxButtons.OK;
                    // The code depends only on whether a locking program was named in the message.
                    alertEventArgs.LegacyError = !string.IsNullOrEmpty(lockedFileMessage) ? 10522 : 10366;
                    this.ShowLockedFileAlert(alertEventArgs);
                }

                if (!string.IsNullOrEmpty(problemReportMessage))
                {
                    ProblemReporterService.Instance.ReportException(this, new ApplicationException(problemReportMessage), problemReportMessage);
                }
            }

            return lockedFileProblem;
        }

        /// <summary>
        /// Shows the locked-file alert in the WPF alert dialog (a method of its own, so the plain
        /// lock check never names the dialog).
        /// </summary>
        private void ShowLockedFileAlert(AlertEventArgs alertEventArgs)
        {
            AlertDialog alertDialog = new AlertDialog(alertEventArgs);
            IDialogPrompt prompt = new WpfDialogPromptProxy(alertDialog);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", prompt, alertEventArgs);
        }

        /// <summary>
        /// Names only the first locking process, giving its window title and executable path.
        /// </summary>
        internal string GetLockedFileMessage(List<Process> lockList)
        {
            string message = string.Empty;

            if (lockList != null && lockList.Count > 0)
            {
                Process lockingProcess = lockList[0];
                message = "Please shut down program --> " + lockingProcess.MainWindowTitle + " run as " + lockingProcess.MainModule.FileName + ".";
                Logger.Instance().Error(message);
            }

            return message;
        }

        #endregion

        #region IDisposable Members

        private bool disposed = false;

        internal bool IsDisposed
        {
            get { return this.disposed; }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribes every handler the constructor subscribed and deletes any active project.
        /// The finalizer runs these steps too, and repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.RequestExit", this.OkToExitApplication);
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn", this.NewTaxReturnHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.OpenTaxReturn", this.OpenTaxReturnHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.DeleteTaxReturn", this.DeleteTaxReturnHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.SaveTaxReturn", this.SaveTaxReturnHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.CloseTaxReturn", this.TaxReturnClosingHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.TaxReturnClosed", this.CloseTaxReturnHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.PrintTaxReturn", this.PrintTaxReturnHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.SaveTaxReturnPDF", this.SaveTaxReturnPDFHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.SaveSanitizedTaxReturn", this.SaveSanitizedTaxReturnHandler);

                Kernel.ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.OpenTaxReturnDocument", this.OpenTaxReturnDocumentHandler);
                Kernel.ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.CloseCurrentTaxReturn", this.CloseCurrentTaxReturnHandler);
                Kernel.ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.SaveCurrentTaxReturn", this.SaveTaxReturnServiceCommandHandler);

                if (this.ActiveTaxReturn != null)
                {
                    myTaxService.DeleteTaxReturnProject(new TaxReturnProjectContext(this.ActiveTaxReturn));
                }
            }
            this.disposed = true;
        }

        /// <summary>
        /// Runs Dispose(false), so the same unsubscribe and delete steps happen when Dispose was
        /// never called.
        /// </summary>
        ~TaxReturnUseCaseController()
        {
            this.Dispose(false);
        }

        #endregion
    }
}
