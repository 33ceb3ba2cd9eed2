/*
 * Sets up the step-by-step interview for a return, hands its WPF view to a host, and later takes
 * the setup down again. Start calls StartServices first. StartServices creates the presenters if
 * they are missing, subscribes to mediator commands and presenter events, starts the BIN lookup
 * service and maps the return mode to an easy-step mode. Start then builds the view, binds the
 * view model and starts the presenter. Presenter events are re-raised as this controller's events
 * or published as mediator commands. As a command target, the controller routes commands to the
 * focused form view or to global targets, and it enables filing menu items from agency filing
 * status.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Quaroria.Service.BINLookup;
using Intuit.Dalvevik.Quaroria.Service.Forms.Forms.WPF;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview.WPF;
using Intuit.Dalvevik.Quaroria.Service.Outline;
using System.Windows.Controls.Primitives;
using Intuit.Dalvevik.Quaroria.Service.Reporter;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.Service.Interview;
using Intuit.Dalvevik.Quaroria.Service;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Persistence;
using Intuit.Dalvevik.Quaroria.Service.Help;
using Intuit.Dalvevik.Quaroria.Service.Filing;
using Intuit.Dalvevik.Quaroria.Service.DeductionValuation;
using Intuit.Dalvevik.Quaroria.Service.DeductionValuation.WPF;
using Intuit.Dalvevik.Quaroria.Service.EasyStep.Upgrade;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview.WPF.SideBar;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Quaroria.Service.Forms.Forms;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn.WPF;

namespace Intuit.Dalvevik.Quaroria.UseCase.Interview
{
    public class InterviewUseCaseController : IDisposable, ICommandTarget
    {
        /// <summary>
        /// Created by Start and exposed through InterviewContent; while it is null, CanExecute
        /// returns false and Execute returns false for every command except MoreAboutThisScreen.
        /// </summary>
        UserControl myInterviewUC = null;
        /// <summary>
        /// Bound as the view's DataContext in Start; Stop calls Release on it and then drops the
        /// reference.
        /// </summary>
        InterviewViewModel myInterviewVM = null;
        /// <summary>
        /// Backing value for EnableSearch, copied into the presenter when StartServices creates
        /// one.
        /// </summary>
        bool myEnableSearch = false;
        /// <summary>
        /// Set by StartServices; Stop clears it.
        /// </summary>
        IWorkspace myDialogWorkspace = null;

        /// <summary>
        /// Created by the first StartServices call unless one was set earlier through the
        /// InterviewPresenter property; SuspendInterview and ResumeInterview use it without a null
        /// check, so StartServices must run before them.
        /// </summary>
        InterviewPresenter myInterviewPresenter = null;
        /// <summary>
        /// Kept across returns; later StartServices calls clear its keywords instead of replacing
        /// it.
        /// </summary>
        KeywordSearchPresenter mySearchPresenter = null;
        TabPresenter myTabPresenter = null;
        IControlAccessor myControlAccessor = null;

        /// <summary>
        /// Each event field starts with an empty handler, so it can be raised without a null check
        /// even when nobody has subscribed through the public accessors below.
        /// </summary>
        private event EventHandler mySwitchToInterview = (param0, param1) => { };
        private event EventHandler myShowMoreInfoHelp = (param0, param1) => { };
        private event EventHandler myCreatedView = (param0, param1) => { };

        /// <summary>
        /// Holds the interview view between Start and Stop so a host can display it.
        /// </summary>
        public object InterviewContent { get; set; }

        /// <summary>
        /// Help topic that Execute passes for MoreAboutThisScreen while IsUpgradeScreen is true.
        /// </summary>
        private const string UpgradeText = "upgrade";
        /// <summary>
        /// Static, so a value set by any controller's UpgradeScreenStatusChangedHandler is seen by
        /// every controller.
        /// </summary>
        public static bool IsUpgradeScreen { get; set; }
       

        /// <summary>
        /// StartServices has to run first because it creates myInterviewPresenter and computes the
        /// mode; the view and view model come next, and StartEasyStep runs last.
        /// </summary>
        public void Start(IWorkspace dialogWorkspace, TaxReturnMode mode)
        {
            EasyStepMode easyStepMode = StartServices(dialogWorkspace, mode);

            myInterviewUC = new InterviewViewUC();

            myInterviewVM = new InterviewViewModel(null);
            myInterviewUC.DataContext = myInterviewVM;

            InterviewContent = myInterviewUC;

            myInterviewPresenter.StartEasyStep(easyStepMode);            
        }

        /// <summary>
        /// Returns the easy-step mode for mode and can be called more than once: presenters are
        /// created only while null, and each presenter handler is removed before it is added. A
        /// null dialogWorkspace throws before any field changes.
        /// </summary>
        public EasyStepMode StartServices(IWorkspace dialogWorkspace, TaxReturnMode mode)
        {
            if (dialogWorkspace == null) throw new ArgumentNullException("dialogWorkspace");

            // Register workspace with EasyStep - EasyStep Views can use this for doing dialogs.
            myDialogWorkspace = dialogWorkspace;

            // init EasyStep services - Order is important
            if (myInterviewPresenter == null)
            {
                myInterviewPresenter = new InterviewPresenter();
                // Applies any EnableSearch value set before a presenter existed.
                myInterviewPresenter.EnableSearch = EnableSearch;
                // A new return starts with the prior-year transfer.
                myInterviewPresenter.TransferUserControl = () => new WpfTransferFilesManagerUserControl();
                // Only a presenter created here is registered in Ioc; one supplied through the
                // property is not.
                Ioc.Register<InterviewPresenter>(myInterviewPresenter);
            }

            if (mySearchPresenter == null)
            {
                mySearchPresenter = new KeywordSearchPresenter();
                Ioc.Register<KeywordSearchPresenter>(mySearchPresenter);
            }
            else
            {
                // In direct return the create and view could happen multiple times - clear out any keywords that may have been there from the previous tax return.
                mySearchPresenter.ClearKeywords();
            }

            if (myTabPresenter == null)
            {
                // Unlike the other two presenters, this one is not registered in Ioc.
                myTabPresenter = new TabPresenter();
            }

            UseCaseMeditor.EventMediator.Subscribe(UseCaseEvents.LiveCommunityStateChanged, myLiveCommunity_StateChanged);

            // Register WPF Commands
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.ToggleInterviewDisplayInfo, ToggleInterviewDisplayInfo);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.SetInterviewToolTipInfo, SetInterviewToolTipInfo);
            // Passes the event field's current delegate, so the mediator's SwitchToInterview
            // reaches this controller's subscribers.
            ServiceMediator.EventMediator.Subscribe(UseCaseCommands.SwitchToInterview, mySwitchToInterview);

            // Need this to reset the upgrade behavior ONLY if the user is already in the upgrade experience and chooses to switch back to the classic experience
            UseCaseMeditor.EventMediator.Subscribe(UseCaseEvents.UpgradeScreenStatusChangedEvent, UpgradeScreenStatusChangedHandler);

            // Register EasyStep callbacks
            myInterviewPresenter.SendKeywordSearchFeedback -= new EventHandler(myInterviewPresenter_SendKeywordSearchFeedback);
            // Together with the removal just above, this keeps a single registration per handler
            // on repeated calls; for a standard event, removing a handler that was never added
            // does nothing.
            myInterviewPresenter.SendKeywordSearchFeedback += new EventHandler(myInterviewPresenter_SendKeywordSearchFeedback);
            myInterviewPresenter.ShowMoreInfoHelp -= new EventHandler(myInterviewPresenter_ShowMoreInfoHelp);
            myInterviewPresenter.ShowMoreInfoHelp += new EventHandler(myInterviewPresenter_ShowMoreInfoHelp);
            myInterviewPresenter.SwitchToInterview -= new EventHandler(myInterviewPresenter_SwitchToInterview);
            myInterviewPresenter.SwitchToInterview += new EventHandler(myInterviewPresenter_SwitchToInterview);
            myInterviewPresenter.GoToFormsMode -= new EventHandler(myInterviewPresenter_GoToFormsMode);
            myInterviewPresenter.GoToFormsMode += new EventHandler(myInterviewPresenter_GoToFormsMode);

            // Register UsingData usecase callbacks
            DeductionsValuationService.Instance.RegisterValuationRetrievalHandler(new RetreiveValuationsHandler(InvokeDeudctionsValuationDialog));

            // Fetch agency filing status
            FilingService.Instance.HasReportedFirstFiling(AgencyFilingStatus.AgencyFilingTypes.NONE);

            // Stays NORMAL_MODE for any mode that the switch below does not map.
            EasyStepMode easyStepMode = EasyStepMode.NORMAL_MODE;

            BINLookupService.Instance.Start();

            // For example, DIRECTMODE gives DIRECT_MODE and PATTERNMODE gives PATTERN_MODE; any
            // other value returns NORMAL_MODE.
            switch (mode)
            {
                case TaxReturnMode.DIRECTMODE:
                    easyStepMode = EasyStepMode.DIRECT_MODE;
                    break;
                case TaxReturnMode.PATTERNMODE:
                    easyStepMode = EasyStepMode.PATTERN_MODE;
                    break;
            }

            return easyStepMode;
        }

        /// <summary>
        /// Arguments of any type other than UpgradeScreenStatusArgs leave IsUpgradeScreen
        /// unchanged.
        /// </summary>
        private void UpgradeScreenStatusChangedHandler(object sender, EventArgs eventArgs)
        {
            UpgradeScreenStatusArgs upgradeScreenStatusArgs = eventArgs as UpgradeScreenStatusArgs;
            if (upgradeScreenStatusArgs != null)
            {
                IsUpgradeScreen = upgradeScreenStatusArgs.IsUpgradeScreen;
            }
        }

        /// <summary>
        /// Each command flips the presenter's debug display; it does nothing before a presenter
        /// exists and always returns null as the command result.
        /// </summary>
        private object ToggleInterviewDisplayInfo(object sender, EventArgs e)
        {
            if (myInterviewPresenter != null)
            {
                myInterviewPresenter.ShowDebugInfo = !myInterviewPresenter.ShowDebugInfo;
            }
            return null;
        }

        /// <summary>
        /// Copies BoolEventArgs.State into the tooltip debug flag; other argument types are
        /// ignored.
        /// </summary>
        private object SetInterviewToolTipInfo(object sender, EventArgs e)
        {
            if (myInterviewPresenter != null)
            {
                BoolEventArgs b = e as BoolEventArgs;
                if (b != null)
                {
                    myInterviewPresenter.ShowDebugToolTipInfo = b.State;
                }
            }
            return null;
        }

        /// <summary>
        /// Publishes the presenter's request as a SwitchActiveMode command for forms mode, with
        /// this controller as sender.
        /// </summary>
        void myInterviewPresenter_GoToFormsMode(object sender, EventArgs e)
        {
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.SwitchActiveMode, this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.FormsMode));
        }

        void myLiveCommunity_StateChanged(object sender, EventArgs e)
        {
        }

        public event EventHandler SwitchToInterview
        {
            add { mySwitchToInterview += value; }
            remove { mySwitchToInterview -= value; }
        }

        /// <summary>
        /// Re-raises with this controller as sender and empty args, so subscribers never see the
        /// presenter or its arguments.
        /// </summary>
        void myInterviewPresenter_SwitchToInterview(object sender, EventArgs e)
        {
            mySwitchToInterview(this, EventArgs.Empty);
        }

        public event EventHandler ShowMoreInfoHelp
        {
            add { myShowMoreInfoHelp += value; }
            remove { myShowMoreInfoHelp -= value; }
        }

        /// <summary>
        /// Same relay pattern as SwitchToInterview: the sender is this controller and the args are
        /// empty.
        /// </summary>
        void myInterviewPresenter_ShowMoreInfoHelp(object sender, EventArgs e)
        {
            myShowMoreInfoHelp(this, EventArgs.Empty);
        }

        public void SuspendInterview()
        {
            myInterviewPresenter.SuspendEasyStep();
        }

        public event EventHandler CreatedView
        {
            add { myCreatedView += value; }
            remove { myCreatedView -= value; }
        }

        /// <summary>
        /// Needs a presenter, as SuspendInterview does.
        /// </summary>
        public void ResumeInterview(IWorkspace dialogWorkspace)
        {
            myInterviewPresenter.ResumeEasyStep();
        }

        /// <summary>
        /// Also reached through the presenter's SendKeywordSearchFeedback event; publishes a
        /// Feedback command with the keyword context.
        /// </summary>
        public void SendKeywordSearchFeedback()
        {
            FeedbackEventArgs args = new FeedbackEventArgs(FeedbackStartContext.Keyword);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.Feedback, this, args);
        }

        void myInterviewPresenter_SendKeywordSearchFeedback(object sender, EventArgs e)
        {
            this.SendKeywordSearchFeedback();
        }

        /// <summary>
        /// Reverses Start and StartServices, except that presenters are kept; a later StartServices
        /// call reuses them.
        /// </summary>
        public void Stop()
        {
            // Passing null replaces the handler that StartServices registered.
            DeductionsValuationService.Instance.RegisterValuationRetrievalHandler(null);

            // Unregister workspace from EasyStep
            if (myDialogWorkspace != null)
            {
                // Unregister workspace control removed
                myDialogWorkspace.UnregisterWorkspaceControlRemoved(new EventHandler(DisposeDialogControl));
                myDialogWorkspace = null;
            }

            if (myInterviewUC != null)
            {
                // The sidebar is looked up by name in the view's namescope; if it is not found,
                // its cleanup is skipped.
                var sideBarUC = myInterviewUC.FindName("sideBar") as SideBarUC;
                if (sideBarUC != null)
                {
                    UseCaseControllerUtility.CleanUpSideBarUserControl(sideBarUC);
                }
                // These presenter handler removals run only inside this block, that is, only when
                // a view exists.
                myInterviewPresenter.SendKeywordSearchFeedback -= new EventHandler(myInterviewPresenter_SendKeywordSearchFeedback);

                // Unregister EasyStep callbacks
                myInterviewPresenter.ShowMoreInfoHelp -= new EventHandler(myInterviewPresenter_ShowMoreInfoHelp);
                myInterviewPresenter.SwitchToInterview -= new EventHandler(myInterviewPresenter_SwitchToInterview);
                myInterviewPresenter.GoToFormsMode -= new EventHandler(myInterviewPresenter_GoToFormsMode);

                // Clear all the bindings
                BindingOperations.ClearAllBindings(myInterviewUC);
                // Bindings are cleared first, then DataContext and Content, so the view holds no
                // reference to the view model or to its child tree.
                myInterviewUC.DataContext = null;
                myInterviewUC.Content = null;

                InterviewContent = null;
            }

            if (myInterviewPresenter != null)
            {
                myInterviewPresenter.ClearEasyStepInterface();
            }

            ServiceMediator.EventMediator.Unsubscribe(UseCaseCommands.SwitchToInterview, mySwitchToInterview);
            UseCaseMeditor.EventMediator.Unsubscribe(UseCaseEvents.LiveCommunityStateChanged, myLiveCommunity_StateChanged);
            UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.ToggleInterviewDisplayInfo, ToggleInterviewDisplayInfo);
            UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.SetInterviewToolTipInfo, SetInterviewToolTipInfo);
            UseCaseMeditor.EventMediator.Unsubscribe(UseCaseEvents.UpgradeScreenStatusChangedEvent, UpgradeScreenStatusChangedHandler);
            myInterviewUC = null;

            // Release runs before the reference is dropped; a null view model is skipped.
            if (myInterviewVM != null)
            {
                myInterviewVM.Release();
            }

            myInterviewVM = null;
        }

        private void DisposeDialogControl(object sender, EventArgs args)
        {
        }

        //helper functions  for easystep internal communication.
        public InterviewPresenter InterviewPresenter
        {
            // A presenter set before StartServices is used instead of one being created and
            // registered.
            get { return myInterviewPresenter; }
            set { myInterviewPresenter = value; }
        }

        public KeywordSearchPresenter SearchPresenter
        {            
            // A presenter set before StartServices is reused and has its keywords cleared.
            set { mySearchPresenter = value; }
        }

        public TabPresenter TabPresenter
        {            
            // A presenter set before StartServices stops a new one from being created.
            set { myTabPresenter = value; }
        }

        public bool EnableSearch
        {
            get
            {
                return myEnableSearch;
            }

            set
            {
                // Forwards the value when a presenter exists; otherwise StartServices applies
                // myEnableSearch when it creates one.
                if (myInterviewPresenter != null)
                {
                    myInterviewPresenter.EnableSearch = value;
                }
                myEnableSearch = value;
            }
        }

        public IControlAccessor ControlAccessor
        {
            set
            {
                myControlAccessor = value;
            }
        }



        /// <summary>
        /// This method and the three below do nothing when no presenter exists.
        /// </summary>
        public void ShowTopicList()
        {
            if (myInterviewPresenter != null)
            {
                myInterviewPresenter.ShowTopicList();
            }
        }

        public void ShowEFCustomerServiceMessage()
        {
            if (myInterviewPresenter != null)
            {
                myInterviewPresenter.ShowEFCustomerServiceMessage(true);
            }
        }

        public void ShowEFHistoryMessage()
        {
            if (myInterviewPresenter != null)
            {
                myInterviewPresenter.ShowEFHistoryMessage();
            }
        }

        public void ShowTestCreditCardTokenizer()
        {
            if (myInterviewPresenter != null)
            {
                myInterviewPresenter.ShowTestCreditCardTokenizer();
            }
        }

        /// <summary>
        /// Invokes the deductions valuation dialog and reports whether the user saved.
        /// </summary>
        internal bool InvokeDeudctionsValuationDialog(DeductionsValuationContext context)
        {
            // The proxy is published as the sender of DialogPrompt; SaveButtonClicked is read from
            // the window's view model after Publish returns, so the result is true only if it was
            // set by then.
            var window = new DeductionsValuationWindow();
            IDialogPrompt dialog = new WpfDialogPromptProxy(window);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialog, new EventArgs());

            if (window.ViewModel.SaveButtonClicked)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when there is no view or no focused Visual. Otherwise it asks the nearest
        /// WpfFormView ancestor of the focused element, or CommandTargetManager when there is none.
        /// </summary>
        public bool CanExecute(string messageKey, EventArgs args)
        {
            if (null == myInterviewUC)
            {

                return false;
            }

            // Grab the focused element
            var focusedElement = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(myInterviewUC)) as Visual;

            if (focusedElement != null)
            {
                var wpfFormView = VisualTreeHelpers.GetAncestorByType(focusedElement, typeof(WpfFormView)) as
                  WpfFormView;

                if (wpfFormView != null)
                {
                    // The form view decides from messageKey alone; args are not passed to it.
                    return wpfFormView.CanExecute(messageKey);
                }

                // Fallback to global targets
                return CommandTargetManager.CanExecute(messageKey, args);
            }

            return false;
        }

        public bool Execute(string messageKey, EventArgs args)
        {

            // Handled before the view check, so help opens even before Start or after Stop.
            if (messageKey == Map.Mediator.Commands.MoreAboutThisScreen)
            {
                if (IsUpgradeScreen)
                {
                    HelpService.Instance.DisplayHelp(HelpType.UIHelp, UpgradeText, false);
                }
                else
                {
                    HelpService.Instance.DisplayHelp(HelpType.UIHelp, "", false);
                }
                return true;
            }

            if (null == myInterviewUC)
            {
                return false;
            }

            // Grab the focused element
            var focusedElement = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(myInterviewUC)) as Visual;

            if (focusedElement != null)
            {
                var wpfFormView = VisualTreeHelpers.GetAncestorByType(focusedElement, typeof(WpfFormView)) as
                  WpfFormView;

                if (wpfFormView != null)
                {
                    // Returns true once the command is passed to the form view, whatever the form
                    // view does with it.
                    wpfFormView.Execute(messageKey);
                    return true;
                }

                // Fallback to global targets
                return CommandTargetManager.Execute(messageKey, args);
            }

            return false;
        }

        /// <summary>
        /// Checks to see if the given filing command can execute
        /// </summary>
        /// <param name="filingCommand">the filing command to check</param>
        /// <param name="menuItem">The menu item which should be enabled/disabled. if needed. </param>
        public void CanExecuteFilingCommand(string filingCommand, IMenuItem menuItem)
        {

            TaxReturnProject project = Ioc.Resolve<ITaxDataModelService>().ActiveTaxReturnProject;

            // Disabled first, so each early return and each unmatched command leaves the item
            // disabled.
            menuItem.Enabled = false;

            if (project == null)
                return;

            // Retrieve filing status
            AgencyFilingStatus afs;
            var filingSvc = Ioc.TryResolve<IFilingService>();
            if (filingSvc == null)
                return;

            afs = filingSvc.GetAgencyFilings(new AgencyFilingsContext(project));

            switch (filingCommand)
            {
                case FilingCommands.FilingElectronically:
                case FilingCommands.CheckElectronicStatus:
                    menuItem.Enabled = afs.CanElectronically;
                    break;

                case FilingCommands.PrintElectronicPostmark:
                    // Enabled when afs.Filings shares at least one bit with the combined NONE and
                    // PAPER mask.
                    menuItem.Enabled = (0 != ((int)afs.Filings & (int)(AgencyFilingStatus.AgencyFilingTypes.NONE | AgencyFilingStatus.AgencyFilingTypes.PAPER)));
                    if (menuItem.Enabled)
                    {
                        ITaxDataModelService tps = Ioc.Resolve<ITaxDataModelService>();
                        // Lists the group templates of the active runtime for this project.
                        EnumerateGroupTemplatesContext cxt = new EnumerateGroupTemplatesContext(tps.ActiveRuntime.Id);
                        cxt.TaxReturnProjectId = project.Id;
                        IList<GroupTemplate> list = tps.EnumerateGroupTemplates(cxt);
                        foreach (GroupTemplate gt in list)
                        {
                            // Only the first US-scoped template decides the result; when no
                            // template is US-scoped, the item stays enabled.
                            if (gt.AgencyScope == GroupTemplate.AgencyScopeType.US)
                            {
                                // US. For some reason if we don't do this, we open up form printing keyword searchs that are unrelated
                                menuItem.Enabled = gt.Id.Contains("US1040"); //US1040 and US1040-SCH
                                break;
                            }
                        }
                    }
                    break;

                case FilingCommands.ElectronicStatusHistory:
                case FilingCommands.ElectronicCustomerServiceMessage:
                    // Same bit test as the postmark case, with ELECTRONIC added to the mask.
                    menuItem.Enabled = (0 != ((int)afs.Filings & (int)(
                      AgencyFilingStatus.AgencyFilingTypes.NONE | AgencyFilingStatus.AgencyFilingTypes.PAPER
                        | AgencyFilingStatus.AgencyFilingTypes.ELECTRONIC)));
                    break;

                case FilingCommands.PrintElectronicPaperwork:
                    // Depends only on the filing service, not on afs.
                    menuItem.Enabled = filingSvc.HasWorksheetToPrint();
                    break;

                case FilingCommands.AlternateElectronicFilingStatus:
                    // Requires every bit of ELECTRONIC to be set in afs.Filings, not just some of
                    // them.
                    menuItem.Enabled = ((int)AgencyFilingStatus.AgencyFilingTypes.ELECTRONIC == ((int)afs.Filings
                      & (int)AgencyFilingStatus.AgencyFilingTypes.ELECTRONIC));

                    break;

                // Commands not listed above leave the item disabled.
                default:
                    break;
            }
        }

        public void ExecuteFilingCommand(String filingCommand)
        {
        }
         
        #region Dispose

        /// <summary>
        /// Used for marking when object is disposed
        /// </summary>
        bool disposed = false;

        /// <summary>
        /// True once either Dispose overload has run.
        /// </summary>
        internal bool IsDisposed
        {
            get { return disposed; }
        }

        /// <summary>
        /// Invoke dispose for this object, i.e. if we are building in the using pattern
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // Take this object off of the GC's to-do list for Finalization
            GC.SuppressFinalize(this);
        }

        /// <summary>   
        /// Dispose overload with disposing parameter
        /// </summary>
        /// <param name="disposing">bool params to determine whether disposing or not</param>
        protected virtual void Dispose(bool disposing)
        {
            // A repeated call returns here. Setting the flag is the only work either path does;
            // view and subscription cleanup is done by Stop.
            if (disposed)
                return;

            disposed = true;
        }

        /// <summary>
        /// For Finalization (garbage collection). This is only called when we forget to Dispose.
        /// </summary>
        ~InterviewUseCaseController()
        {
            // Don't ever put code directly in this method!
            // This is a safety mechansim for when we forget to call Dispose(), 
            Dispose(false);
        }

        #endregion Dispose
    }
}
