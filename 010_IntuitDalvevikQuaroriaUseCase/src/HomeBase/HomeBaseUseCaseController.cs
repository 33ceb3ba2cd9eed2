/*
 * Drives the home-base screen inside a host panel. Start builds the top-level control, puts it in
 * the panel and shows either registration or a tax-return-manager view, and Stop tears it down.
 * Screens are switched by replacing the ViewContent of the top-level control's HomeBaseViewModel.
 * Each new view model may raise ActivateTRMViewEvent, which vm_ActivateTRMView handles by moving
 * along a back stack and then rebuilding the screen through ActivateTRMView. A trail of visited
 * view names builds up across these switches and is handed to the import service on the
 * entity-type confirmation screen. The controller also answers the BeginLBQFlow and
 * MoreAboutThisScreen commands, and it must be disposed to drop its mediator subscription.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Quaroria.Service;
using Intuit.Dalvevik.Quaroria.Service.Community;
using Intuit.Dalvevik.Quaroria.Service.Help;
using Intuit.Dalvevik.Quaroria.Service.Import;
using Intuit.Dalvevik.Quaroria.Service.Import.QuickBooks;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.Personal;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf.SmallBiz;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview.WPF.SideBar;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Quaroria.Kernel;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase
{
    /// <summary>
    /// Controller for the HomeBase Use Case.
    /// </summary>
    public class HomeBaseUseCaseController : IDisposable, ICommandTarget
    {
        #region Member variables

        private Panel myWorkspace;
        private HomeBaseUserControl myHomeBaseUC;
        /// <summary>
        /// View currently displayed. ActivateTRMView picks the control to build from this value, so
        /// it must be set before that call.
        /// </summary>
        public TRMView myCurrentView = TRMView.Normal;
        /// <summary>
        /// Back stack for PopToPreviousView: each forward navigation pushes the view being left,
        /// and reaching Normal empties it.
        /// </summary>
        internal Stack<TRMView> myPreviousViews = new Stack<TRMView>();
        /// <summary>
        /// Semicolon-separated names of the views built since the last Stop, e.g.
        /// "Normal;GroupSelect;ConfirmEntityType;". ActivateTRMView appends to it, and only Stop
        /// clears it.
        /// </summary>
        private StringBuilder myScreensVisited;
        private bool disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public HomeBaseUseCaseController()
        {
            // Makes this assembly's resource lookups use the culture of the thread that creates
            // the controller.
            Properties.Resources.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The subscription holds a delegate to this instance, so it stays in place until
            // Dispose(true) removes it.
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.BeginLBQFlow", BeginLBQFlow);
            this.myScreensVisited = new StringBuilder();
        }

        /// <summary>
        /// Handles the BeginLBQFlow command. On the Normal view it runs the current view model's
        /// StartNewReturnCommand; on any other view it only navigates back to Normal, so the flow
        /// must then be triggered again from there. It needs Start to have run, because ViewContent
        /// reads the top-level control.
        /// </summary>
        private object BeginLBQFlow(object sender, EventArgs args)
        {
            if (myCurrentView == TRMView.Normal)
            {
                TaxReturnManagerBaseViewModel vm = this.ViewContent.DataContext as TaxReturnManagerBaseViewModel;
                // A Normal screen whose view model isn't a TaxReturnManagerBaseViewModel ignores
                // the command.
                if (vm != null)
                {
                    vm.StartNewReturnCommand.Execute(null);
                }
            }
            else
            {
                this.vm_ActivateTRMView(sender, new ActivateTRMViewEventArgs(TRMView.Normal));
            }

            // The mediator receives no result from this handler.
            return null;
        }

        #endregion

        #region Workspace Events

        /// <summary>
        /// Start using the use case controller in the use case workspace.
        /// </summary>
        /// <param name="workspace"></param>
        public void Start(Panel workspace)
        {
            // Stop anything from happening
            Stop();

            // Guard: Workspace is required
            if (null == workspace) throw new ArgumentNullException("workspace");

            // Assign the Workspace, Clear its content and use it to contain the TRM
            this.myWorkspace = workspace;
            // Anything else in the panel is removed, so it holds only the home-base control.
            this.myWorkspace.Children.Clear();

            // Set up the top level TRM UC
            this.myHomeBaseUC = new HomeBaseUserControl();
            this.myWorkspace.Children.Add(myHomeBaseUC);

            // Time to show User Control
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // A missing key reads as false. Registration is therefore shown only when
            // configuration turns it on and this controller hasn't shown it yet.
            bool showRegistration = config.GetBoolean("Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Registration.ShowRegistration", false);
            if (showRegistration && ! ShownRegistrationThisSession)
            {
                myCurrentView = TRMView.Registration;
                this.ActivateRegistrationView();
            }
            else
            {   
                myCurrentView = TRMView.Normal;
                // Starting on the Normal view begins navigation with an empty back stack.
                this.myPreviousViews.Clear();
                this.ActivateTRMView();
            }
        }

        /// <summary>
        /// Unregister from events in the current view.
        /// </summary>
        public void Stop()
        {
            // Clean up the current use case controller view
            if (null != this.myWorkspace)
            {
                // Clear the Data binding to release memory
                if (null != this.myHomeBaseUC)
                {
                    // Finds the named side bar inside the home-base control so its bindings can be
                    // released before the control is dropped.
                    Intuit.Dalvevik.Quaroria.Service.Interview.Interview.WPF.SideBar.SideBarUC sidebar = myHomeBaseUC.FindName("sideBar") as Intuit.Dalvevik.Quaroria.Service.Interview.Interview.WPF.SideBar.SideBarUC;
                    if (sidebar != null)
                    {
                        UseCaseControllerUtility.CleanUpSideBarUserControl(sidebar);
                    }
                }

                // Remove the UC from the Workspace
                this.myWorkspace.Children.Remove(this.myHomeBaseUC);
                // Clean up UC reference
                this.myHomeBaseUC = null;
                // Clean up Workspace reference
                this.myWorkspace = null;
                // This is the only reset of the visited-screen trail. Calling Stop while no
                // workspace is set does nothing at all, including this clear.
                this.myScreensVisited.Clear();
            }
        }
        #endregion

        #region - TRMView
        /// <summary>
        /// Loads current Tax Return Manager UC into a Tax Return Manager UC for Element Usage
        /// </summary>
        private void ActivateTRMView()
        {
            // Records the view before its control is built, so the trail also lists views whose
            // control later falls back to a default.
            this.myScreensVisited.Append(this.myCurrentView.ToString()).Append(";");
            UserControl trmControl = null;
            // Try to load it from config
            try
            {
                // Views with no case here, such as Registration or PopToPreviousView, leave
                // trmControl null and get the default control below.
                switch (myCurrentView)
                {
                    // The Normal control comes from a configured key. A result that isn't a
                    // UserControl becomes null through the as cast and is replaced by the default
                    // below.
                    case TRMView.Normal:
                        // Try to load Super Element of Tax Return Manager.
                        trmControl = DeclaredBuilder.ObjectFromConfig(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.TaxReturnManagerXamlKey") as UserControl;
                        break;
                    case TRMView.Amend:
                        trmControl = new AmendUserControl();
                        break;
                    case TRMView.Extend:
                        trmControl = new ExtendUserControl();
                        break;
                    case TRMView.GroupSelect:
                        // Try to load Super Element of Group Selection
                        trmControl = DeclaredBuilder.ObjectFromConfig(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.GroupSelectionXamlKey") as UserControl;
                        break;
                    case TRMView.ScheduleC:
                        trmControl = new ScheduleCUserControl();
                        break;
                    case TRMView.GuideMe:
                        trmControl = new GuideMeUserControl();
                        break;
                    case TRMView.PrepareW21099:
                        trmControl = new W21099UserControl();
                        break;
                    case TRMView.ConfirmNewUser:
                        trmControl = new ConfirmSmallBizNewUserUC();
                        break;
                    // The one-file and many-files views share one control type.
                    case TRMView.TransferOnePYFileFound:
                    case TRMView.TransferManyPYFilesFound:
                        trmControl = new SelectTransferFileUserControl();
                        break;
                    case TRMView.TransferNoPYFileFound:
                        trmControl = new NoTransferFileBizUserControl();
                        break;
                    case TRMView.StartLeadByQB:
                        #region Build LeadByQB Model
                        // Reuses the import service's connector when it has one. Otherwise it
                        // creates a desktop connector and stores it back, so later LBQ screens
                        // share the same connector. With no import service, connModel stays null,
                        // and the break below leaves the default control.
                        var impservice = Ioc.TryResolve<IImportService>();
                        IQBConnector connModel = null;
                        if (impservice != null)
                        {
                            // If no QB Connector exists, create one
                            connModel = impservice.QBConnector ?? QBConnectorFactory.CreateConnector(ConnectorType.Desktop);
                            impservice.QBConnector = connModel;
                        }
                        #endregion

                        // Sift through results
                        if (connModel == null) break;
                        // Only the Installed status leads to the import question. Any other status
                        // leads to DoYouUseQBUserControl, and the status name is recorded as the
                        // error.
                        var connectStatus = connModel.CanConnect();
                        Dictionary<string, string> data = new Dictionary<string, string>();
                        MetricsAggregatorEventArgs metricsEvent = null;

                        if (connectStatus == QBConnectStatus.Installed)
                        {
                            trmControl = new DoYouWantToImportBizInfoUserControl();
                            // Records how many companies the connector returns; for example, 3
                            // companies gives NumQBFilesFound = "3".
                            data["NumQBFilesFound"] = connModel.GetCompanies().Count.ToString();
                            metricsEvent = new MetricsAggregatorEventArgs("LBQ.QBInstalled", data);
                        }
                        else
                        {
                            trmControl = new DoYouUseQBUserControl();
                            data["Error"] = connectStatus.ToString();
                            metricsEvent = new MetricsAggregatorEventArgs("LBQ.CouldNotConnectToQB", data);
                        }
                        // One metrics event is published each time StartLeadByQB is built,
                        // whichever branch was taken.
                        UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, metricsEvent);
                        break;
                    case TRMView.ImportBizInfo:
                        trmControl = new DoYouWantToImportBizInfoUserControl();
                        break;
                    case TRMView.NoQBFileFound:
                        trmControl = new NoQBFileFoundUserControl();
                        break;
                    case TRMView.OneQBFileFound:
                    case TRMView.ManyQBFilesFound:
                        trmControl = new SelectQBFileUserControl();
                        break;
                    case TRMView.ConfirmEntityType:
                        // Hands the visited-view trail to the import service's LBQ context before
                        // the confirm screen is shown. Without an import service, the trail isn't
                        // passed on.
                        IImportService service = Ioc.TryResolve<IImportService>();
                        if (service != null)
                        {
                            service.LeadByQBContext.ScreensVisited = this.myScreensVisited.ToString();
                        }

                        trmControl = new ConfirmEntityTypeUserControl();
                        break;
                } //// End Switch
            }
            catch (ConfigModuleException cme)
            {
                // Only these two configuration failures are caught, and the view then falls back
                // to a default below. Any other exception propagates out of ActivateTRMView.
                Logger.Instance().Error("Failed to Hydrate TRM User Control; reverting to Individual TaxReturnManagerUserControl Screen");
                Logger.Instance().Error(cme);
            }
            catch (DeclaredObjectModelException doe)
            {
                Logger.Instance().Error("Failed to Hydrate TRM Control; reverting to Individual TaxReturnManagerUserControl Screen");
                Logger.Instance().Error(doe);
            }
            #region Override the or place holder or generic UserControl view
            // Fallback for a configuration failure, a non-UserControl result, a missing QB
            // connector or an unlisted view. GroupSelect gets its built-in control, and every
            // other view gets the standard manager control.
            if (trmControl == null)
            {
                if (myCurrentView == TRMView.GroupSelect)
                {
                    trmControl = new GroupSelectionUserControl();
                }
                else
                {
                    trmControl = new TaxReturnManagerUserControl();
                }
            }
            #endregion
            #region Set the data model for the view
            TaxReturnManagerBaseViewModel trmComplexType = trmControl.DataContext as TaxReturnManagerBaseViewModel;
            if (trmComplexType != null)
            {
                // Only view models derived from TaxReturnManagerBaseViewModel can request further
                // navigation. vm_ActivateTRMView removes this subscription from the sender once
                // the next view is up.
                trmComplexType.ActivateTRMViewEvent += new EventHandler<ActivateTRMViewEventArgs>(vm_ActivateTRMView);
            }

            // Called with the content still on screen, before the assignment below replaces it.
            WpfHelpers.DelayedResetScrollPosition(this.ViewContent, 0, 0);
            // Assigning ViewContent also refreshes the community tags from the new control.
            this.ViewContent = trmControl;
            #endregion
        }
        #endregion
        #region - Registration
        /// <summary>
        /// Loads current Registration UC into a Registration UC for Element Usage
        /// </summary>
        private void ActivateRegistrationView()
        {
            // Uses the same config-then-fallback scheme as ActivateTRMView, keyed on the
            // registration view setting.
            UserControl theControl = null;
            // Try to load it from config
            try
            {
                // Try to load Super Element of Registration
                theControl = DeclaredBuilder.ObjectFromConfig(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Registration.ViewXaml") as UserControl;
            }
            catch (ConfigModuleException cme)
            {
                // Configuration failures are logged and fall through to the built-in individual
                // registration control.
                Logger.Instance().Error("Failed to Hydrate Registration User Control; reverting to Individual RegistrationIndividualUserControl Screen");
                Logger.Instance().Error(cme);
            }
            catch (DeclaredObjectModelException doe)
            {
                Logger.Instance().Error("Failed to Hydrate Registration User Control; reverting to Individual RegistrationIndividualUserControl Screen");
                Logger.Instance().Error(doe);
            }
            // Maybe there's no config, or bad config; Whatever the case Try Registration in Person
            if (null == theControl)
            {
                theControl = new RegistrationIndividualUserControl();
            }

            // We've shown registration now
            this.ShownRegistrationThisSession = true;

            // Set the Data model for the View
            RegistrationBaseViewModel regComplexType = theControl.DataContext as RegistrationBaseViewModel;
            if (null != regComplexType)
            {
                // RegistrationDone moves the user to the Normal manager view. Nothing here
                // subscribes for a view model of another type, so that view stays on screen.
                regComplexType.RegistrationDone += new EventHandler(vm_RegistrationDone);
            }

            // Bind to the WPF UserControl Hierarchy
            ViewContent = theControl;

            Logger.Instance().Trace("ActivateRegistrationView() -- done");
        }
        #endregion - Registration

        #region Properties
        internal HomeBaseUserControl HomeBaseUserControl
        {
            get { return myHomeBaseUC; }
        }

        /// <summary>
        /// Set once registration has been built and never reset by Stop, so a later Start on the
        /// same controller skips registration.
        /// </summary>
        internal bool ShownRegistrationThisSession { get; set; }
        #endregion

        #region Event Handlers
        /// <summary>
        /// On Navigate Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void vm_ActivateTRMView(Object sender, ActivateTRMViewEventArgs e)
        {
            if (null == e)
            {
                // A null argument is logged and ignored, and the current view stays as it is.
                Logger.Instance().Error("vm_ActivateTRMView handled with null");
                return;
            }

            // Add any logic for deciding what view we're supposed to go to here
            if (TRMView.PopToPreviousView == e.NewView)
            {
                // Pops the last view left, or falls back to Normal when the stack is empty. E.g.
                // Normal → Amend → Extend leaves the stack as [Amend, Normal] with Extend current,
                // and a pop returns to Amend.
                myCurrentView = myPreviousViews.Count > 0 ? myPreviousViews.Pop() : TRMView.Normal;
            }
            else
            {
                // Every forward move pushes, even a move to the view already shown.
                myPreviousViews.Push(myCurrentView);
                myCurrentView = e.NewView;
            }

            // Clear the stack when we go to the main user control
            if (TRMView.Normal == myCurrentView)
            {
                // Normal is the root, so reaching it by either path drops all history.
                myPreviousViews.Clear();
            }

            //Generate TRM view
            this.ActivateTRMView();

            // The sender's subscription is removed only after the new view has been built and
            // subscribed.
            TaxReturnManagerBaseViewModel vmPrior = sender as TaxReturnManagerBaseViewModel;
            // Remove ourselves from the previous view.  Necessary to remove memory leaks.
            if (null != vmPrior)
            {
                vmPrior.ActivateTRMViewEvent -= new EventHandler<ActivateTRMViewEventArgs>(vm_ActivateTRMView);
            }
        }

        /// <summary>
        /// Registration Done Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void vm_RegistrationDone(Object sender, EventArgs e)
        {
            // Registration ends on the Normal view with an empty back stack, the same state Start
            // sets.
            this.myCurrentView = TRMView.Normal;
            this.myPreviousViews.Clear();
            this.ActivateTRMView();

            RegistrationBaseViewModel vmPrior = sender as RegistrationBaseViewModel;
            // Remove ourselves from the previous view.  Necessary to remove memory leaks.
            if (null != vmPrior)
            {
                vmPrior.RegistrationDone -= new EventHandler(vm_RegistrationDone);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads and writes the ViewContent of the home-base control's HomeBaseViewModel. Both
        /// accessors dereference myHomeBaseUC, so they need Start to have run and no later Stop. If
        /// the DataContext is another type, the getter returns null and the setter stores nothing.
        /// </summary>
        internal UserControl ViewContent
        {
            get
            {
                HomeBaseViewModel vmHomeBase = this.myHomeBaseUC.DataContext as HomeBaseViewModel;
                if (vmHomeBase != null)
                {
                    return vmHomeBase.ViewContent;
                }

                return null;
            }
            set
            {
                HomeBaseViewModel vmHomeBase = this.myHomeBaseUC.DataContext as HomeBaseViewModel;
               if (vmHomeBase != null)
                {
                    vmHomeBase.ViewContent = value;
                }

               // Runs after every assignment and reads the new content back through the getter.
               this.SetLiveCommunityTag();
            }
        }

        /// <summary>
        /// Copies the shown control's LiveCommunityTag to the community service. The tags stay
        /// unchanged when the service is missing or the content doesn't implement
        /// IUserControlNavigation.
        /// </summary>
        private void SetLiveCommunityTag()
        {
            var communityService = Ioc.TryResolve<ICommunityService>();
            var ucNav = this.ViewContent as IUserControlNavigation;
            if (communityService != null && ucNav != null)
            {
                communityService.Tags = ucNav.LiveCommunityTag;
            }
        }
        #endregion



        #region IDisposable Members

        internal bool IsDisposed
        {
            get { return disposed; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        } 

        /// <summary>
        /// Only an explicit Dispose unsubscribes from the mediator. The finalizer path skips that
        /// step, because other managed objects may already have been finalized. Dispose does not
        /// call Stop.
        /// </summary>
        protected virtual void Dispose(bool disposing)              
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.BeginLBQFlow", BeginLBQFlow); 
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Runs only if Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~HomeBaseUseCaseController()
        {
            this.Dispose(false);
        }

        #endregion

        #region ICommandTarget Members

        /// <summary>
        /// Reports that no command can execute, whatever the key.
        /// </summary>
        public bool CanExecute(string messageKey, EventArgs args)
        {
            return false;
        }

        /// <summary>
        /// Acts only on the MoreAboutThisScreen key and returns false for every key, even after
        /// help has been shown.
        /// </summary>
        public bool Execute(string messageKey, EventArgs args)
        {
            switch (messageKey)
            {
                case "Intuit.Dalvevik.Map.Mediator.Commands.MoreAboutThisScreen":
                    // We need to ensure that objects deeper in the structure, such as Question, have an active
                    // runtime and an opened DataModel object so that the forms library will initialize. If not,
                    // we force those operations in the CreateRuntime method.
                    ITaxDataModelService dataModelService = null;
                    try
                    {
                        dataModelService = Ioc.TryResolve<ITaxDataModelService>();
                        // When no runtime is active, publishes a progress message, then creates a
                        // runtime and makes it the active one.
                        if (null == dataModelService.ActiveRuntime)
                        {
                            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress", this, new ProgressEventArgs("accesshelpformscan", UserPrompts.ProgressAccessHelpFormScan, true));
                            dataModelService.ActiveRuntime = dataModelService.CreateRuntime(new CreateRuntimeContext(true));
                        }
                    }
                    catch (ApplicationException appexc)
                    {
                        // Only an ApplicationException whose message mentions BuildCacheException
                        // shuts the app down. Any other ApplicationException is swallowed, and
                        // help is still shown.
                        if (appexc.Message.Contains("BuildCacheException"))
                        {
                            Logger.Instance().Error("Form File Scan Failed");
                            Logger.Instance().Error(appexc);
                            this.ShutdownAppGracefully();
                            return false;
                        }
                    }
                    catch (ServiceOperationException e)
                    {
                        Logger.Instance().Error(e);

                        // Codes 1 and 11 shut the app down. Other codes are only logged, and help
                        // is still shown.
                        if (e.Code == 1
                            || e.Code == 11)
                        {
                            this.ShutdownAppGracefully();
                            return false;
                        }
                    }
                    catch (InvalidOperationException e)
                    {
                        // The exception is tolerated only when a runtime is active after the
                        // failure; otherwise it is rethrown to the caller.
                        if (dataModelService != null && dataModelService.ActiveRuntime != null)
                        {
                            Logger.Instance().Error("Exception from CreateRuntime method being Handled:", e);
                        }
                        else
                        {
                            throw;
                        }
                    }

                    // The help keyword depends on whether the registration control is on screen.
                    bool isRegistration = (this.ViewContent is RegistrationIndividualUserControl);
                    string helpKeyword = ((isRegistration == true) ? "Scr50039" : "faqstr16");
                    HelpService.Instance.DisplayHelp(HelpType.WhatIs, helpKeyword, false);
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Shuts down the WPF Application when one exists; with no current Application, the process
        /// is killed outright.
        /// </summary>
        private void ShutdownAppGracefully()
        {
            if (Application.Current != null)
            {
                Application.Current.Shutdown();
            }
            else
            {
                Process currentProc = Process.GetCurrentProcess();
                currentProc.Kill();
            }
        }

        #endregion
    }
}
