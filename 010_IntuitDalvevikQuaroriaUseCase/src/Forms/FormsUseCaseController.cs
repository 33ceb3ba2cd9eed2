/*
 * Runs forms mode for the tax return UI. It opens tax form copies as tabs in a dock manager and
 * shows itemizations, tax history and summaries as dialogs. It keeps the error list, the
 * open-forms list and the active tax-return context matched to the selected tab. The constructor
 * installs a shared TaxForms instance and subscribes to its events, to tax-data-model removal
 * events and to mediator messages. StartOpenForms then fills two caller-supplied panels and
 * creates the dock manager that most later methods read, and StopOpenForms closes every form and
 * releases those panels. View-model show requests are republished as ShowFormAsync messages, which
 * return through ShowFormAsyncHandler and are queued onto the dock manager's dispatcher before
 * ShowForm runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Awesomium.Core;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Quaroria.Service;
using Intuit.Dalvevik.Quaroria.Service.Entitlement;
using Intuit.Dalvevik.Quaroria.Service.Forms;
using Intuit.Dalvevik.Quaroria.Service.Forms.Forms;
using Intuit.Dalvevik.Quaroria.Service.Forms.Forms.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.Forms.Forms.WPF;
using Intuit.Dalvevik.Quaroria.Service.Forms.RenderModel;
using Intuit.Dalvevik.Quaroria.Service.Help;
using Intuit.Dalvevik.Quaroria.Service.Reporter;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.UseCase.Forms.ViewModel;

namespace Intuit.Dalvevik.Quaroria.UseCase.Forms
{
    public class FormsUseCaseController : ICommandTarget, IDisposable
    {
        /// <summary>
        /// Holds configuration key names; ShowTaxHistory reads ShouldUseLegacyTaxForm to choose the
        /// legacy form-based history view.
        /// </summary>
        public abstract class ConfigKey
        {
            public const string ShouldUseLegacyTaxForm = "Intuit.Dalvevik.Quaroria.TaxForm.ShouldUseLegacyTaxForm";
        }

        /// <summary>
        /// Created anew by each StartOpenForms call and set to null by StopOpenForms. Its
        /// DockContainer holds the tabbed form items (Items) and detached windows (PopupItems),
        /// each keyed by form copy address. Methods that check it for null do nothing outside forms
        /// mode.
        /// </summary>
        private DockManagerControl myDockManager;

        /// <summary>
        /// Caller-owned panels handed to StartOpenForms; StopOpenForms clears their children and
        /// drops the references.
        /// </summary>
        private Panel myOpenFormsWorkspace;
        private Panel myFormDisplayWorkspace;
        /// <summary>
        /// The calculator window, null until ShowCalculator first creates it and null again once it
        /// has been closed.
        /// </summary>
        private Wpf.CalculatorView ttCalculator;
        private ITaxDataModelService myTaxDataModelService;
        /// <summary>
        /// Render and interaction models given to each new WpfFormView and itemization view; only
        /// StartOpenForms sets them, and a null argument there keeps the previous value.
        /// </summary>
        private IFormRenderModel myRenderModel;
        private IFormInteractionModel myInteractionModel;
        /// <summary>
        /// Drag setting applied to each dock item, both when ShowForm creates one and whenever
        /// IsDockDragEnabled is set.
        /// </summary>
        private bool myIsDockDragEnabled;
        /// <summary>
        /// Backing field for the lazily created OpenFormsControl; cleared by
        /// DisposeOpenFormsControl.
        /// </summary>
        private UserControl myOpenFormsControl;
        /// <summary>
        /// Backing field for the lazily created FormErrorView.
        /// </summary>
        private FormErrorView myFormErrorView;
        /// <summary>
        /// Addresses of tabs in the order they were selected; SetSelectedTabToNextIfAny picks its
        /// last entry after a close, and CloseForm and wpfView_RequestRemoveForm drop closed
        /// addresses from it.
        /// </summary>
        private HistoryCommand historyFormsOpened = new HistoryCommand();
        private bool disposed;
        /// <summary>
        /// The TaxForms this controller created; Dispose compares it with the shared
        /// TaxForms.Instance so it clears the shared reference only when no other controller has
        /// replaced it.
        /// </summary>
        private TaxForms myTaxForms;

        /// <summary>
        /// Preference key under which ShowAddressToolTips stores its flag as a boolean string.
        /// </summary>
        private string myShowAddressToolTipsKey =
            "Intuit.Dalvevik.Quaroria.UseCase.Forms.FormsUseCaseController.ShowAddressToolTips";

        /// <summary>
        /// Passing nulls makes the other constructor build TaxForms with a null forms accessor and
        /// resolve the tax data model service from Ioc.
        /// </summary>
        public FormsUseCaseController()
            : this(null, null)
        {
        }

        /// <summary>
        /// Each constructed controller replaces the shared TaxForms.Instance, so the instance
        /// events below are subscribed on the object just created. Dispose detaches the TaxForms
        /// and tax-data handlers, while the mediator handlers check the disposed flag and return
        /// early once Dispose has run.
        /// </summary>
        public FormsUseCaseController(IFormsAccessor formsAccessor, ITaxDataModelService taxDataModelService)
        {
            myTaxForms = new TaxForms(formsAccessor);
            TaxForms.Instance = myTaxForms;

            // A caller-supplied service takes precedence over the one registered in Ioc.
            if (taxDataModelService == null)
            {
                myTaxDataModelService = Ioc.Resolve<ITaxDataModelService>();
            }
            else
            {
                myTaxDataModelService = taxDataModelService;
            }

            // Wire up the Display Form event.
            TaxForms.Instance.DisplayForm +=
                TaxForms_DisplayForm;

            // Removing a group copy closes each open form whose key contains the group address;
            // removing a container copy closes that one form.
            myTaxDataModelService.GroupCopyRemoved += myTaxDataModelService_GroupCopyRemoved;
            myTaxDataModelService.ContainerCopyRemoved +=
                myTaxDataModelService_ContainerCopyRemoved;
            TaxForms.Instance.CloseAllOpenedForms +=
                TaxForms_CloseAllForms;
            TaxForms.Instance.RefreshFormErrors +=
                TaxForms_RefreshFormErrors;
            TaxForms.Instance.DisplayItemization +=
                TaxForms_DisplayItemization;

            //Publish/Subscribe Events to communicate between the UseCase and View
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.TaxReturnClosed",
                CloseTaxReturnHandler);
            // Itemization and link requests from the service layer, and ShowFormAsync messages,
            // arrive through the mediators. ShowFormAsync is the message Presenter_ShowForm
            // publishes, so this subscription closes the loop from view models back to ShowForm.
            ServiceMediator.EventMediator.Subscribe("Intuit.Dalvevik.Quaroria.Service.Forms.ItemizationDisplay",
                ShowItemizationDisplayHandler);
            ServiceMediator.EventMediator.Subscribe("Intuit.Dalvevik.Quaroria.Service.Forms.RequestLink",
                RequestLinkHandler);
            UseCaseMeditor.EventMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.ShowFormAsync",
                ShowFormAsyncHandler);
        }

        /// <summary>
        /// Reacts to the data model removing a container copy, ignoring copies of type TaxBackdrop.
        /// The form is closed before the dock checks so its view is disposed even without a dock
        /// manager. When forms mode is active and the last tab has just gone, an asynchronous
        /// switch back to tax-return mode is queued. In each active case, the most recent remaining
        /// tab in history is selected if none is.
        /// </summary>
        internal void myTaxDataModelService_ContainerCopyRemoved(object sender,
            ContainerCopyEventArgs e)
        {
            if (e.Copy.Type == ContainerCopy.ContainerType.TaxBackdrop)
                return;

            // If the active form is being removed, change the active group
            CloseForm(e.Copy.Address);

            if (myDockManager == null)
                return;

            if (FormsModeActive == false)
                return;

            // No more open forms, notify object model to switch to Interview Mode
            if (myDockManager.DockContainer.Items.Count == 0)
            {
                UseCaseMeditor.CommandMediator.AsyncPublish(
                    "Intuit.Dalvevik.Quaroria.UseCase.Commands.SwitchActiveMode",
                    this,
                    new SwitchActiveModeEventArgs(
                        SwitchActiveModeEventArgs.Mode.TaxReturn),
                    null);
            }
            SetSelectedTabToNextIfAny();
        }

        /// <summary>
        /// Keeps whatever render and interaction models an earlier call set; on the first call both
        /// stay null and are passed as null to each WpfFormView.
        /// </summary>
        public void StartOpenForms(Panel openFormsWorkspace, Panel formDisplayWorkspace)
        {
            StartOpenForms(openFormsWorkspace, formDisplayWorkspace, null, null);
        }

        /// <summary>
        /// Sets up the forms-mode UI. Both panels are required, each is cleared and refilled, and a
        /// new dock manager is created, so tabs shown by an earlier call are no longer referenced.
        /// DockPanel.SetDock only affects layout when the display workspace is a DockPanel.
        /// </summary>
        public void StartOpenForms(Panel openFormsWorkspace, Panel formDisplayWorkspace,
            IFormRenderModel renderModel, IFormInteractionModel interactionModel)
        {
            if (openFormsWorkspace == null)
            {
                throw new ArgumentNullException("openFormsWorkspace");
            }
            if (formDisplayWorkspace == null)
            {
                throw new ArgumentNullException("formDisplayWorkspace");
            }

            // Starts the timer that SendExitFormsModeMetrics stops under the same label; the two
            // strings must match.
            PerformanceTracking.Start("Time Spent On Forms Mode");

            myOpenFormsWorkspace = openFormsWorkspace;
            myFormDisplayWorkspace = formDisplayWorkspace;

            // OpenFormsControl creates its view on first access; after StopOpenForms has cleared
            // it, the next start builds a new one.
            myOpenFormsWorkspace.Children.Clear();
            myOpenFormsWorkspace.Children.Add(OpenFormsControl);
            // UI consumer may opt out of passing render and interaction models;
            // if not provided, the current ones are kept.
            if (renderModel != null)
            {
                myRenderModel = renderModel;
            }
            if (interactionModel != null)
            {
                myInteractionModel = interactionModel;
            }

            myDockManager = new DockManagerControl();

            myFormDisplayWorkspace.Children.Clear();

            // The error view is added before the dock manager, so with DockPanel's default
            // LastChildFill the bottom error list is laid out first and the dock manager fills the
            // rest.
            myFormDisplayWorkspace.Children.Add(FormErrorView);
            // State Engine Form Errors  
            DockPanel.SetDock(FormErrorView, Dock.Bottom);
            myFormDisplayWorkspace.Children.Add(myDockManager);
            DockPanel.SetDock(myDockManager, Dock.Top);

            // The CalcsComplete subscription is made on the service resolved from Ioc, and
            // StopOpenForms removes it from the service resolved the same way.
            var taxDataModelService = Ioc.Resolve<ITaxDataModelService>();
            taxDataModelService.CalcsComplete += taxService_CalcsComplete;
        }

        /// <summary>
        /// After each calculation pass, sets every open tab's title to the current ShortName of its
        /// copy. Each container copy of the active project is matched by address against both
        /// docked tabs and popup windows, and matching headers get the trimmed name. It reads
        /// myDockManager directly, so it relies on StartOpenForms having created it; StopOpenForms
        /// unsubscribes before that field is cleared.
        /// </summary>
        internal void taxService_CalcsComplete(object sender, EventArgs e)
        {
            var taxDataService = Ioc.Resolve<ITaxDataModelService>();
            var ctx = new EnumerateContainerCopiesContext(taxDataService.ActiveTaxReturnProject);
            IList<ContainerCopyList> allContainers = taxDataService.EnumerateContainerCopies(ctx);
            // each container group
            foreach (ContainerCopyList containerGroup in allContainers)
            {
                foreach (ContainerCopy curCopy in containerGroup.Containers)
                {
                    // Update the headers of both the docking manager and popup views
                    foreach (var curOpenItem in
                        myDockManager.DockContainer.Items.Cast<DockManagerItem>()
                            .Where(curOpenItem => curOpenItem.Key == curCopy.Address))
                    {
                        curOpenItem.Header = curCopy.ShortName.Trim();
                    }

                    // Popup windows carry their DockManagerItem as Content, so the cast unwraps
                    // the item whose Key is compared.
                    foreach (var curOpenItem in
                        myDockManager.DockContainer.PopupItems
                            .Where(curOpenItem => ((DockManagerItem)curOpenItem.Content).Key == curCopy.Address)
                            .Select(curOpenItem => ((DockManagerItem)curOpenItem.Content)))
                    {
                        curOpenItem.Header = curCopy.ShortName.Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Leaves forms mode, and the order matters. CloseAllForms needs the dock manager to find
        /// open items, so it must run before DisposeFormsDisplayControl sets myDockManager to null.
        /// The workspaces are released afterwards, any floating error window is closed, and the
        /// exit metric is sent last.
        /// </summary>
        public void StopOpenForms()
        {
            var taxDataService = Ioc.Resolve<ITaxDataModelService>();
            taxDataService.CalcsComplete -= taxService_CalcsComplete;
            // Important to close all the controls here as this is how we cleanup
            // the WebViews.
            CloseAllForms();

            DisposeOpenFormsControl(this, new EventArgs());
            DisposeFormsDisplayControl(this, new EventArgs());
            DisposeOpenFormsWorkspace();

            // Application.Current is null when no WPF Application object exists; in that case
            // there is no window to look for.
            var errorsView = Application.Current != null
                ? Application.Current.Windows.OfType<FormErrorWindow>().FirstOrDefault()
                : null;
            if (errorsView != null)
                errorsView.Close();
            FormsModeActive = false;
            SendExitFormsModeMetrics();
        }

        /// <summary>
        /// Stops the forms-mode timer and, when the result is above -1, publishes the time in whole
        /// minutes. For example, 150000 ms is 2.5 minutes and the cast to long truncates it to "2";
        /// 59000 ms gives "0".
        /// </summary>
        private void SendExitFormsModeMetrics()
        {
            var sessionService = Ioc.Resolve<ITaxDataModelService>();
            long timeSpent = PerformanceTracking.Stop("Time Spent On Forms Mode");
            if (timeSpent > -1L)
            {
                IDictionary<string, string> messageItems =
                    new Dictionary<string, string>();
                messageItems["TimeSpentInMinutes"] =
                    ((long)TimeSpan.FromMilliseconds(timeSpent).TotalMinutes).ToString();
                UseCaseMeditor.EventMediator.Publish(
                    "Intuit.Dalvevik.Map.MetricsEvent",
                    null,
                    new MetricsAggregatorEventArgs("ExitFormsMode", messageItems));
            }
        }
        /// <summary>
        /// Handles TaxForms.DisplayForm: it shows the form without a host accessor, then queues an
        /// event announcing that the user entered forms mode from the interview.
        /// </summary>
        void TaxForms_DisplayForm(object sender, FormsDisplayEventArgs e)
        {
            ShowForm(sender, e, null);
            UseCaseMeditor.EventMediator.AsyncPublish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.UserEnteredFormsModeFromInterview",
                sender, e);
        }

        void TaxForms_CloseAllForms(object sender, EventArgs e)
        {
            CloseAllForms();
        }

        /// <summary>
        /// Refreshes both the docked error list and any floating FormErrorWindow. The floating
        /// window's refresh is queued on the current thread's dispatcher at Normal priority instead
        /// of running inline. ShowForm calls this with null EventArgs, which are not read here.
        /// </summary>
        void TaxForms_RefreshFormErrors(object sender, EventArgs e)
        {
            if (FormErrorView != null)
            {
                FormErrorView.ViewModel.ForceRefresh();
            }

            // For some reason, the window instance != the main window control instance.
            var errorsView = Application.Current != null 
                ? Application.Current.Windows.OfType<FormErrorWindow>().FirstOrDefault() 
                : null;
            if (errorsView != null)
            {
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                dispatcher.BeginInvoke((Action) (() => errorsView.ViewModel.ForceRefresh()), DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Entry point for TaxForms.DisplayItemization; the arguments are shown as given, without
        /// going through CreateItemization.
        /// </summary>
        internal void TaxForms_DisplayItemization(object sender, ItemizationDisplayEventArgs e)
        {
            ShowItemization(e);
        }

        /// <summary>
        /// Enables the debug fill-all menu only when a tab is selected; otherwise the active
        /// address is empty and false is returned without asking the forms accessor.
        /// </summary>
        public bool EnableDebugMenuFill()
        {
            var formsAccessor = new CoreFormsAccessor();
            bool enabled = false;
            string activeFormAddress = ActiveFormAddress;
            if (!string.IsNullOrEmpty(activeFormAddress))
            {
                enabled = formsAccessor.Forms.EnableDebugMenuFillAll(activeFormAddress);
            }
            return enabled;
        }

        /// <summary>
        /// Asks through the AlertPrompt command whether each checkbox should get a unique letter,
        /// then fills all fields of the selected form. Only a returned AlertEventArgs whose Result
        /// is Yes turns uniqueLetters on; No, a result of another type, or null all leave it false.
        /// With no selected tab the prompt still appears but nothing is filled.
        /// </summary>
        public void DebugMenuFillAll()
        {
            string message = "If you are print testing, do you want a unique letter in each checkbox for the current form?\n";
            var alertArgs = new AlertEventArgs(message);
            alertArgs.Caption = "Fill All Fields";
            alertArgs.Icon = System.Windows.Forms.MessageBoxIcon.Question;
            alertArgs.Buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
            var alertDialog = new AlertDialog(alertArgs);
            var promptProxy = new WpfDialogPromptProxy(alertDialog);
            var result = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt",
                promptProxy, alertArgs) as AlertEventArgs;
            bool uniqueLetters = false;
            if (result != null && result.Result == System.Windows.Forms.DialogResult.Yes)
            {
                uniqueLetters = true;
            }

            var formsAccessor = new CoreFormsAccessor();
            string activeFormAddress = ActiveFormAddress;
            if (!string.IsNullOrEmpty(activeFormAddress))
            {
                formsAccessor.Forms.DebugMenuFillAllFields(uniqueLetters, ActiveFormAddress);
            }
        }


        #region ICommandTarget Members

        /// <summary>
        /// Delegates to the selected tab; with no dock manager, no container or nothing selected,
        /// the command is reported as not executable.
        /// </summary>
        public bool CanExecute(string messageKey, EventArgs args)
        {
            return (myDockManager != null && myDockManager.DockContainer != null &&
                    myDockManager.DockContainer.SelectedItem != null &&
                    myDockManager.DockContainer.SelectedItem.CanExecute(messageKey));
        }

        /// <summary>
        /// MoreAboutThisScreen is handled here and returns at once. CalculatorPaste puts the text
        /// on the clipboard and then falls through, so the selected tab receives the paste command
        /// with the clipboard already set. Every path returns true.
        /// </summary>
        public bool Execute(string messageKey, EventArgs args)
        {
            if (messageKey == "Intuit.Dalvevik.Map.Mediator.Commands.MoreAboutThisScreen")
            {
                // Fetch the help file from the keys file.
                DockManagerItem activeDock = GetFormIfOpen(ActiveFormAddress);
                if (activeDock != null)
                {
                    WpfFormView wpfView = activeDock.Content as WpfFormView;
                    string helpKey = "";
                    if (wpfView != null)
                    {
                        helpKey = wpfView.InteractionModel.GetHelpAddress(ActiveFormAddress);
                    }
                    
                    if (!string.IsNullOrEmpty(helpKey))
                    {
                        // Help is looked up by the form's help key joined to the active form line
                        // with a caret; for example, key "K" and line "7" give "K^7". An empty
                        // key, as when the tab's content is not a WpfFormView, shows no help.
                        string keyAlias = string.Format("{0}^{1}", helpKey,
                            myTaxDataModelService.ActiveTaxReturnContext.ActiveFormLine);
                        HelpService.Instance.DisplayHelp(HelpType.TaxData, keyAlias, true);
                    }
                }
                return true;
            }

            if (messageKey == "Intuit.Dalvevik.Map.Mediator.Commands.CalculatorPaste")
            {
                // The Calculator pasted text.  Paste it where the user intended by restoring the 
                // clipboard data.
                CalculatorPasteEventArgs pasteArgs = args as CalculatorPasteEventArgs;
                if (pasteArgs != null && string.IsNullOrEmpty(pasteArgs.PasteValue) == false)
                {
                    System.Windows.Forms.Clipboard.SetText(pasteArgs.PasteValue);
                }
            }

            if (myDockManager.DockContainer.SelectedItem != null)
            {
                myDockManager.DockContainer.SelectedItem.Execute(messageKey);
            }

            return true;
        }

        #endregion

        internal bool IsDisposed
        {
            get
            {
                return disposed;
            }
        }

        /// <summary>
        /// Puts this object in a state such that it can be deallocated from memory.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard dispose pattern: with disposing true it disposes the open-forms view model and
        /// detaches the TaxForms and tax-data handlers this controller attached. Once the flag is
        /// set, later calls only set it again, and the mediator handlers read it to ignore later
        /// messages.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (myOpenFormsControl != null)
                    {
                        ((OpenFormsView)myOpenFormsControl).ViewModel.Dispose();
                    }

                    if (myTaxForms != null)
                    {
                        myTaxForms.DisplayForm -= TaxForms_DisplayForm;
                        myTaxForms.CloseAllOpenedForms -= TaxForms_CloseAllForms;
                        myTaxForms.RefreshFormErrors -= TaxForms_RefreshFormErrors;
                        myTaxForms.DisplayItemization -= TaxForms_DisplayItemization;
                    }

                    if (myTaxDataModelService != null)
                    {
                        myTaxDataModelService.GroupCopyRemoved -= myTaxDataModelService_GroupCopyRemoved;
                        myTaxDataModelService.ContainerCopyRemoved -= myTaxDataModelService_ContainerCopyRemoved;
                    }
                }

                // The shared TaxForms instance, if it is still the one this controller created,
                // is cleared on both paths, including from the finalizer. Only the view model
                // disposal and event detaching depend on disposing.
                if (TaxForms.Instance == myTaxForms)
                {
                    TaxForms.Instance = null;
                }
            }
            // Note disposing has been done.
            disposed = true;
        }

        /// <summary>
        /// The Destructor.
        /// </summary>
        ~FormsUseCaseController()
        {
            Dispose(false);
        }

        /// <summary>
        /// Shows the tax data list through the DialogPrompt command. Its view model gets the
        /// current forms-mode flag, its ShowForm requests open forms directly through ShowForm, and
        /// its switch request publishes a return to tax-return mode.
        /// </summary>
        public void ShowMyTaxDataView(ITaxDataService taxDataService)
        {
            var view = new TaxDataView(taxDataService);
            view.ViewModel.ShowForm += TaxDataListViewModel_ShowForm;
            view.ViewModel.FormsModeActive = FormsModeActive;
            view.ViewModel.SwitchToInterviewMode += TaxDataListViewModel_SwitchToInterviewMode;
            var promptProxy = new WpfDialogPromptProxy(view);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", promptProxy, new EventArgs());
        }

        void TaxDataListViewModel_SwitchToInterviewMode(object sender, EventArgs e)
        {
            Presenter_BackToInterview(sender, e);
        }

        void TaxDataListViewModel_ShowForm(object sender, FormsDisplayEventArgs e)
        {
            ShowForm(sender, e, null);
        }

        /// <summary>
        /// Goes through OpenFormsControl, so the open-forms view is created if none exists yet.
        /// </summary>
        public void ShowAddFormDialog()
        {
            ((OpenFormsView)OpenFormsControl).ViewModel.ShowAddFormDialog();
        }

        /// <summary>
        /// Opens a form copy as a dock tab, or focuses it if already open. The address is resolved
        /// in steps. With neither a copy nor a template address, the first copy of the first
        /// primary container group is used. If there is still no copy, one is created from the
        /// template, carrying any QuickZoom source field as a dynamic link.
        /// </summary>
        public void ShowForm(object sender, FormsDisplayEventArgs e, IFormsViewControlAccessor hostAccessor)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // It is possible to get to this event without first going through the event that activates
            // the use of this UseCase controller; in fact this is the normal case until the user
            // interacts with the GUI to create a form the first time.  Set the Active State
            // so that the consumer knows and correctly manipulates the Gui components.
            FormsModeActive = true;

            // Only the first copy of the first list is taken: the inner break stops after one copy
            // and the outer break after one list. An empty result leaves FormCopyAddress empty for
            // the creation step below.
            if (string.IsNullOrEmpty(e.FormCopyAddress) && string.IsNullOrEmpty(e.FormTemplateAddress))
            {
                var ctx =
                    new EnumerateContainerCopiesContext(
                        myTaxDataModelService.ActiveTaxReturnProject);
                ctx.Primary = true;
                IList<ContainerCopyList> containers = myTaxDataModelService.EnumerateContainerCopies(ctx);

                foreach (ContainerCopyList copyList in containers)
                {
                    foreach (ContainerCopy copy in copyList.Containers)
                    {
                        e.FormCopyAddress = copy.Address;
                        break;
                    }
                    break;
                }
            }

            // If there is no form copy yet, create one from the template.
            if (string.IsNullOrEmpty(e.FormCopyAddress))
            {
                // The service may return the created copy, or no copy when the template has
                // several instances to choose from. In that case a navigation window is shown, and
                // its ShowForm later returns through Presenter_ShowForm, while this call ends at
                // the empty-address check.
                CreateContainerCopyContext containerCopyContext =
                    new CreateContainerCopyContext(
                        myTaxDataModelService.ActiveTaxReturnProject);
                containerCopyContext.ContainerTemplateId = e.FormTemplateAddress;
                if (e.QuickZoomObject != null)
                {
                    containerCopyContext.DynamicLinkAddress = new ValueAddress();
                    containerCopyContext.DynamicLinkAddress.CopyAddress =
                        e.QuickZoomObject.FormCopyAddress;
                    containerCopyContext.DynamicLinkAddress.FieldIndex
                        = e.QuickZoomObject.FieldIndex;
                    containerCopyContext.DynamicLinkAddress.ElementIndex
                        = e.QuickZoomObject.ElementIndex;
                }

                try
                {
                    containerCopyContext = myTaxDataModelService.CreateContainerCopy(containerCopyContext);

                    //if copy is null that means there was multiple instances to choose from
                    //get the selected copy
                    if (containerCopyContext.Copy != null)
                    {
                        e.FormCopyAddress = containerCopyContext.Copy.Address;
                        // When the data model reports a QuickZoom target, focus moves to that
                        // field and element of the new copy instead of the caller's indexes.
                        if (containerCopyContext.QZTargetAddress != null)
                        {
                            e.FieldIndex = containerCopyContext.QZTargetAddress.FieldIndex;
                            e.ElementIndex = containerCopyContext.QZTargetAddress.ElementIndex;
                        }
                    }
                    else
                    {
                        var navWindow = new AddFormNavigationWindow();
                        navWindow.ViewModel.ContainerCopyContext = containerCopyContext;
                        navWindow.ViewModel.ShowForm += Presenter_ShowForm;
                        var navPrompt = new WpfDialogPromptProxy(navWindow);
                        ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.DialogPrompt", navPrompt,
                            new EventArgs());
                    }
                }
                catch (ServiceOperationException soe)
                {
                    // A failed creation is logged and nothing is shown.
                    Logger.Instance().Error(soe);
                    return;
                }
            }

            // Reached with an empty address when the user must first pick an instance, or when no
            // primary copy or template produced one.
            if (string.IsNullOrEmpty(e.FormCopyAddress))
            {
                return;
            }

            DockManagerItem newItem = null;

            // Popup requests stop here, after an address has been resolved or a copy created; no
            // dock tab is opened for them.
            if (e.ShowAsPopup)
            {
                return;
            }

            // Notify consumer that we're now in Forms Mode, changing the View to show items
            // necessary for forms.  Pass this instance to the event so that the consumer knows
            // exactly which use case controller we are working with.
            UseCaseMeditor.CommandMediator.Publish(
                "Intuit.Dalvevik.Quaroria.UseCase.Commands.SwitchActiveMode",
                this,
                new SwitchActiveModeEventArgs(
                    SwitchActiveModeEventArgs.Mode.OpenForms));

            // The SwitchActiveMode command above is published synchronously, unlike the queued one
            // in ContainerCopyRemoved, so the consumer has switched views before a tab is selected
            // or added. A form already docked under this address is only selected and focused on
            // the requested field, so ShowForm never adds a second tab for the same address.
            DockManagerItem openForm = GetFormIfOpen(e.FormCopyAddress);
            if (openForm != null)
            {
                openForm.IsSelected = true;
                openForm.IsTabSelected = true;

                WpfFormView Form = openForm.Content as WpfFormView;
                if (Form != null)
                {
                    Form.SetActiveFieldElementFocus(e.FieldIndex, e.ElementIndex);
                }
                return;
            }

            // Show a progress image while the form is rendered.
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress",
                this,
                new ProgressEventArgs("openforms", "Generating Form Image..."));

            // New tabs use the controller's current render and interaction models and send all
            // their requests back to this controller's handlers.
            var wpfView = new WpfFormView(e.FormCopyAddress, e.FieldIndex, e.ElementIndex, myRenderModel, myInteractionModel, e.DisplayName);
            wpfView.ShowAddressToolTips = ShowAddressToolTips;
            wpfView.RequestDisplayForm += wpfView_RequestDisplayForm;
            wpfView.RequestDisplayItemization += wpfView_RequestDisplayItemization;
            wpfView.RequestNextFormError += wpfView_RequestNextFormError;
            wpfView.RequestPreviousFormError += wpfView_RequestPreviousFormError;
            wpfView.RequestDisplayHelp += display_RequestHelp;
            wpfView.RequestCloseForm += wpfView_RequestCloseForm;
            wpfView.RequestRemoveForm += wpfView_RequestRemoveForm;
            wpfView.RequestPrintForm += wpfView_RequestPrintForm;
            wpfView.RequestLinkForm += wpfView_RequestLinkForm;
            wpfView.RequestNextFormField += wpfView_RequestNextFormField;

            // TabItemIndex is the item count before adding, so the new tab goes last: with two
            // tabs open it gets index 2. Key holds the copy address, which GetFormIfOpen,
            // CloseForm and ActiveFormAddress all match on.
            newItem = new DockManagerItem();
            newItem.IsDragEnabled = IsDockDragEnabled;
            newItem.Header = e.DisplayName;
            newItem.Content = wpfView;
            newItem.TabItemIndex = myDockManager.DockContainer.Items.Count;
            newItem.Key = e.FormCopyAddress;
            newItem.Selected += newItem_Selected;
            newItem.IsSelected = true;
            newItem.IsTabSelected = true;

            myDockManager.DockContainer.Items.Add(newItem);
            // The error views are refreshed after the add so they cover the newly opened form.
            TaxForms_RefreshFormErrors(this, null);

            return;
        }

        /// <summary>
        /// Creates a copy of the linked template, with the requesting field (copy address, field
        /// and element index) as its dynamic link. When the service returns no copy, the user picks
        /// an instance in a navigation window shown through the DialogPrompt command; service
        /// failures are logged and not rethrown.
        /// </summary>
        internal void wpfView_RequestLinkForm(object sender, FormsDisplayEventArgs e)
        {
            try
            {
                CreateContainerCopyContext containerCopyContext =
                    new CreateContainerCopyContext(
                        myTaxDataModelService.ActiveTaxReturnProject);
                containerCopyContext.ContainerTemplateId = e.DynamicLinkFormTemplateAddress;
                containerCopyContext.DynamicLinkAddress
                    = new ValueAddress();
                containerCopyContext.DynamicLinkAddress.CopyAddress =
                    e.FormCopyAddress;
                containerCopyContext.DynamicLinkAddress.FieldIndex
                    = e.FieldIndex;
                containerCopyContext.DynamicLinkAddress.ElementIndex
                    = e.ElementIndex;
                containerCopyContext =
                    myTaxDataModelService.CreateContainerCopy(containerCopyContext);

                if (containerCopyContext.Copy == null)
                {
                    var navWindow = new AddFormNavigationWindow();
                    navWindow.ViewModel.ContainerCopyContext = containerCopyContext;
                    var navPrompt = new WpfDialogPromptProxy(navWindow);
                    ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.DialogPrompt", navPrompt,
                        new EventArgs());
                }
            }
            catch (ServiceOperationException soe)
            {
                Logger.Instance().Error(soe);
            }
        }

        /// <summary>
        /// Makes the selected tab's copy the data model's active context. A new TaxReturnContext
        /// holding only the copy address replaces the previous one, and the open-forms list is told
        /// the active copy. The error list selection is replaced only when empty or pointing at
        /// another copy, so a field chosen in the same copy stays selected. Items with no key leave
        /// everything unchanged.
        /// </summary>
        private void SetActiveFormContext(DockManagerItem selectedItem)
        {
            if (selectedItem == null)
            {
                throw new ArgumentNullException("selectedItem");
            }

            if (string.IsNullOrEmpty(selectedItem.Key))
            {
                return;
            }

            // A form has been selected, notify any listeners of the new active form address
            var context = new TaxReturnContext();
            context.ActiveFormFieldAddress = new ValueAddress();
            context.ActiveFormFieldAddress.CopyAddress = selectedItem.Key;

            myTaxDataModelService.ActiveTaxReturnContext = context;
            ((OpenFormsView)OpenFormsControl).ViewModel
                .SetActiveCopyContext(context.ActiveFormFieldAddress);
            if (FormErrorView != null && ((FormErrorView.ViewModel.SelectedFormField == null) ||
                                          (FormErrorView.ViewModel.SelectedFormField.CopyAddress !=
                                           context.ActiveFormFieldAddress.CopyAddress)))
                FormErrorView.ViewModel.SelectedFormField = context.ActiveFormFieldAddress;
        }

        /// <summary>
        /// Keeps one tab selected: every other item loses both selection flags, because
        /// ActiveFormAddress and ActiveFormName return the first item with either flag set. The key
        /// is appended to history before the active context is updated.
        /// </summary>
        void newItem_Selected(object sender, RoutedEventArgs e)
        {
            DockManagerItem item = sender as DockManagerItem;
            if (item != null)
            {
                // we need to make sure no tab has the selection tag as this will cause the active tabs logic to fail.  At any
                // given time only ONE tab may be selected.
                foreach (DockManagerItem cur in myDockManager.DockContainer.Items)
                {
                    if (cur != item)
                    {
                        cur.IsTabSelected = false;
                        cur.IsSelected = false;
                    }
                }
                historyFormsOpened.AddToHistory(item.Key);
            }

            SetActiveFormContext(item);
        }

        /// <summary>
        /// Trial entitlements get the purchase dialog instead of printing; otherwise the whole tax
        /// return is printed through the PrintTaxReturn command, whichever form asked.
        /// </summary>
        internal void wpfView_RequestPrintForm(object sender, EventArgs e)
        {
            bool isTrial = Ioc.Resolve<IEntitlementService>().IsTrial();
            
            if (isTrial)
            {
                IEntitlementPurchase service = Ioc.Resolve<IEntitlementPurchase>();
                service.InvokePurchaseDialog(new TrialItem());
                return;
            }

            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.PrintTaxReturn", this,
                                                   new PrintTaxReturnEventArgs());
        }

        /// <summary>
        /// Removes the copy from the tax data and drops its address from the tab history;
        /// RemoveForm closes the tab only when the data model reports success.
        /// </summary>
        internal void wpfView_RequestRemoveForm(object sender, FormsDisplayEventArgs e)
        {
            RemoveForm(e.FormCopyAddress);
            historyFormsOpened.RemoveFromHistory(e.FormCopyAddress);
        }

        internal void wpfView_RequestCloseForm(object sender, FormsDisplayEventArgs e)
        {
            CloseForm(e.FormCopyAddress);

            // This UC controler may or may not be referenced as the current UC Controller by some
            // object; the result of this call could be to have the front end switch UC controlls
            // causing this instance to be disposed. The UC controller will get this Notification and attempt
            // to switch states however it will fail unless it has been informed of the new UC Controller.
            // Further, if there are other UC Controllers out there, the same notification should happen
            // to switch their active state as well.  Since the Controller could not have been active at the
            // time of this event, the consumer would be unable to determine that our state has changed unless
            // we tell them about it.
            if (myDockManager != null)
            {
                if (myDockManager.DockContainer.Items.Count == 0)
                {
                    UseCaseMeditor.CommandMediator.Publish(
                        "Intuit.Dalvevik.Quaroria.UseCase.Commands.SwitchActiveMode",
                        this,
                        new SwitchActiveModeEventArgs(
                            SwitchActiveModeEventArgs.Mode.TaxReturn));
                }
            }

            // Runs whether or not a dock manager exists; without one it returns at once.
            SetSelectedTabToNextIfAny();
        }

        /// <summary>
        /// Selects the most recently selected remaining tab, but only when tabs remain and none is
        /// selected (ActiveFormAddress empty). If the last history entry matches no open tab,
        /// nothing is selected. Example: tabs selected A, B, C in that order and C closed; C leaves
        /// the history, which then ends with B, so B is selected.
        /// </summary>
        private void SetSelectedTabToNextIfAny()
        {
            if (myDockManager != null)
            {
                if (myDockManager.DockContainer.Items.Count < 1)
                    return;

                if (this.ActiveFormAddress != "")
                    return;

                //Selects the form in the history.
                //i.e most recently opened.
                foreach (DockManagerItem cur in myDockManager.DockContainer.Items)
                {
                    if (cur.Key == historyFormsOpened.GetTheLastFormInHistory())
                    {
                        cur.IsSelected = true;
                        cur.IsTabSelected = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Closes one form by address. The forms service, if registered, is told first. Then the
        /// matching docked tab or popup window is found, its WpfFormView is disposed, and the item
        /// is removed or the window closed. With a dock manager, the error selection is cleared and
        /// the address removed from history whether or not a match was found.
        /// </summary>
        private void CloseForm(string formAddress)
        {
            var formsService = Ioc.TryResolve<IFormsService>();
            if (formsService != null)
            {
                formsService.CloseForm(formAddress);
            }

            if (myDockManager == null)
            {
                return;
            }

            if (FormErrorView != null)
            {
                FormErrorView.ViewModel.SelectedFormField = null;
            }

            foreach (DockManagerItem item in myDockManager.DockContainer.Items)
            {
                if (item.Key == formAddress)
                {
                    //remove web view
                    var formContent = item.Content as WpfFormView;
                    if (formContent != null)
                    {
                        formContent.Dispose();
                    }
                    //remove the item
                    myDockManager.DockContainer.Items.Remove(item);

                    // The loop stops right after removing the item, so the enumerator does not
                    // continue over the collection it just changed.
                    break;
                }
            }

            foreach (Window popoutForm in myDockManager.DockContainer.PopupItems)
            {
                var dockItem = popoutForm.Content as DockManagerItem;
                if (dockItem != null && dockItem.Key == formAddress)
                {
                    //remove web view
                    var formContent = dockItem.Content as WpfFormView;
                    if (formContent != null)
                    {
                        formContent.Dispose();
                    }

                    //close the window
                    popoutForm.Close();

                    break;
                }
            }

            historyFormsOpened.RemoveFromHistory(formAddress);
        }

        /// <summary>
        /// Linear search of docked tabs by Key; popup windows are not searched, so a form shown
        /// only in a popup gives null.
        /// </summary>
        DockManagerItem GetFormIfOpen(string formAddress)
        {
            foreach (DockManagerItem item in myDockManager.DockContainer.Items)
            {
                if (item.Key == formAddress)
                {
                    return item;
                }
            }
            return null;
        }

        private void wpfView_RequestDisplayForm(object sender, FormsDisplayEventArgs e)
        {
            ShowForm(this, e, null);
        }

        internal void wpfView_RequestNextFormError(object sender, FormsDisplayEventArgs e)
        {
            RequestFormError(true, e);
        }

        internal void wpfView_RequestPreviousFormError(object sender, FormsDisplayEventArgs e)
        {
            RequestFormError(false, e);
        }

        /// <summary>
        /// Moves to the next (bForward true) or previous field in error, passing direction 0 for
        /// forward and 1 for backward to GetFieldInDirection. The search tries the current copy
        /// first, then other copies with errors via the open-forms view model, first without and
        /// then with wrapping, and finally wraps within the current copy. A found field is written
        /// into e and shown through ShowForm, which focuses an open tab or opens one.
        /// </summary>
        internal void RequestFormError(bool bForward, FormsDisplayEventArgs e)
        {
            int direction = bForward ? 0 : 1;
            // Nothing happens unless the requesting form is an open dock tab holding a
            // WpfFormView.
            DockManagerItem openForm = GetFormIfOpen(e.FormCopyAddress);
            if (openForm != null)
            {
                WpfFormView Form = openForm.Content as WpfFormView;
                if (Form != null)
                {
                    FieldDescriptor curDesc = new FieldDescriptor();
                    curDesc.FormAddress = e.FormCopyAddress;
                    curDesc.FieldIndex = e.FieldIndex;
                    curDesc.ElementIndex = e.ElementIndex;
                    FieldDescriptor desc =
                        Form.InteractionModel.GetFieldInDirection(e.FormCopyAddress, curDesc, direction, true, false);

                    if (desc == null)
                    {
                        // There is no next in active form, navigate to the next copy of the same form with errors
                        FieldDescriptor nextDesc = ((OpenFormsView)OpenFormsControl).ViewModel.FindNextCopyWithErrors(curDesc, false,
                                                                                                  bForward);
                        if (nextDesc == null)
                        {
                            // Did not get a nextDesc, so search was no success, wrap and try our luck again.
                            nextDesc = ((OpenFormsView)OpenFormsControl).ViewModel.FindNextCopyWithErrors(curDesc, true, bForward);
                        }

                        if (nextDesc != null)
                        {
                            // found the next copy, request the form to be shown
                            desc = Form.InteractionModel.GetFieldInDirection(nextDesc.FormAddress, nextDesc, direction,
                                                                             true, false);
                            // When the other copy yields no field, a new descriptor still carries
                            // that copy's address, so ShowForm opens that copy with the
                            // descriptor's default indexes.
                            if (desc == null)
                            {
                                desc = new FieldDescriptor();
                            }
                            desc.FormAddress = nextDesc.FormAddress;
                        }
                        else
                        {
                            // there is no container copy with errors wrap on this form
                            desc = Form.InteractionModel.GetFieldInDirection(e.FormCopyAddress, curDesc, direction, true,
                                                                             true);
                        }
                    }

                    // Verify we have a field to move to before we set the new coordinates.
                    if (desc != null)
                    {
                        e.ElementIndex = desc.ElementIndex;
                        e.FieldIndex = desc.FieldIndex;
                        // An empty address in the result falls back to the form the search started
                        // from.
                        e.FormCopyAddress = string.IsNullOrEmpty(desc.FormAddress) ? curDesc.FormAddress : desc.FormAddress;
                        ShowForm(this, e, null);
                    }
                }
            }
        }

        /// <summary>
        /// Follows field movement in the error list: the address, indexes and error flag of the
        /// newly focused field become the error view's selection.
        /// </summary>
        internal void wpfView_RequestNextFormField(object sender, FormsDisplayEventArgs e)
        {
            // Notify the error trap of the new selection
            if (FormErrorView != null)
            {
                ValueAddress address = new ValueAddress();
                address.CopyAddress = e.FormCopyAddress;
                address.FieldIndex = e.FieldIndex;
                address.ElementIndex = e.ElementIndex;
                address.IsInError = e.IsInError;
                FormErrorView.ViewModel.SelectedFormField = address;
            }
        }

        /// <summary>
        /// The data model builds the itemization for the field; it is shown only when the result
        /// names a form address.
        /// </summary>
        internal void wpfView_RequestDisplayItemization(object sender, ItemizationDisplayEventArgs e)
        {
            ItemizationDisplayEventArgs args = myTaxDataModelService.CreateItemization(e);
            if (args != null && !string.IsNullOrEmpty(args.FormAddress))
            {
                ShowItemization(args);
            }
        }

        /// <summary>
        /// The sender is passed on as the SwitchActiveMode sender, whereas the other mode switches
        /// here pass this controller.
        /// </summary>
        void Presenter_BackToInterview(object sender, EventArgs e)
        {
            // Switch back to Interview mode
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.SwitchActiveMode", sender,
                                                   new SwitchActiveModeEventArgs(
                                                       SwitchActiveModeEventArgs.Mode.TaxReturn));
        }

        /// <summary>
        /// Group removal closes by substring: CloseWpfForms closes each open form whose key
        /// contains the group copy's address.
        /// </summary>
        void myTaxDataModelService_GroupCopyRemoved(object sender, GroupCopyEventArgs e)
        {
            // Close forms for the group being removed
            CloseWpfForms(e.Copy.Address);
        }

        /// <summary>
        /// Closes all form instances.
        /// </summary>
        private void CloseAllForms()
        {
            // A null id makes CloseWpfForms close every docked and popup form.
            CloseWpfForms(null);
        }

        /// <summary>
        /// Close all open forms belonging to the specified Group Copy Id
        ///     </summary>
        ///     <param name="groupCopyId">Group Copy Id</param>
        private void CloseWpfForms(string groupCopyId)
        {
            // The tab loop runs from the last index down because CloseForm removes items: with
            // three tabs, indexes 2, 1 and 0 are visited, and each removal shifts only items
            // already visited. The popup loop runs backwards the same way. With an id, any key
            // containing it as a substring is closed; with null or empty, all are. Nothing happens
            // without a dock manager.
            if (myDockManager != null)
            {
                // Close main forms
                for (int i = myDockManager.DockContainer.Items.Count - 1; i >= 0; i--)
                {
                    // Make sure we just deal with DockTabItems
                    DockManagerItem item = myDockManager.DockContainer.Items[i] as DockManagerItem;
                    if (item != null)
                    {
                        if (string.IsNullOrEmpty(groupCopyId))
                        {
                            CloseForm(item.Key);
                        }
                        else if (item.Key.Contains(groupCopyId))
                        {
                            CloseForm(item.Key);
                        }
                    }
                }

                // Close popup forms
                for (int i = myDockManager.DockContainer.PopupItems.Count - 1; i >= 0; i--)
                {
                    Window item = myDockManager.DockContainer.PopupItems[i];
                    if (item != null)
                    {
                        var dockTabItem = item.Content as DockManagerItem;
                        if (dockTabItem != null)
                        {
                            if (string.IsNullOrEmpty(groupCopyId))
                            {
                                CloseForm(dockTabItem.Key);
                            }
                            else if (dockTabItem.Key.Contains(groupCopyId))
                            {
                                CloseForm(dockTabItem.Key);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the controller's current models, which stay null until StartOpenForms receives
        /// them.
        /// </summary>
        public void ShowItemization(ItemizationDisplayEventArgs e)
        {
            ShowItemization(e, myRenderModel, myInteractionModel);
        }


        /// <summary>
        /// Displays the specified itemization using wpf form views.
        /// </summary>
        /// <param name="e">The itemization display event arguments.</param>
        /// <param name="renderModel">The render model.</param>
        /// <param name="interactionModel">The interaction model.</param>
        public void ShowItemization(ItemizationDisplayEventArgs e, IFormRenderModel renderModel,
            IFormInteractionModel interactionModel)
        {
            // Both the arguments and their FormAddress are required; an empty address throws
            // ArgumentNullException naming e.FormAddress.
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (string.IsNullOrEmpty(e.FormAddress))
            {
                throw new ArgumentNullException("e.FormAddress");
            }

            // The view is titled "Supporting Details", turns off nested itemization in its command
            // bar, and uses default zoom. It is wired to the same request handlers as a docked
            // tab, so its requests reach ShowForm, CloseForm and the others like any tab's.
            var view = new WpfFormView(e.FormAddress, e.FieldIndex, e.ElementIndex, renderModel, interactionModel,
                "Supporting Details");

            view.FormCommandsVM.AllowItemization = false;
            view.ViewModel.UseDefaultZoom = true;
            view.ShowAddressToolTips = ShowAddressToolTips;
            // Wire up display/close form events.
            view.RequestDisplayForm += wpfView_RequestDisplayForm;
            view.RequestDisplayItemization += wpfView_RequestDisplayItemization;
            view.RequestNextFormError += wpfView_RequestNextFormError;
            view.RequestPreviousFormError += wpfView_RequestPreviousFormError;
            view.RequestDisplayHelp += display_RequestHelp;
            view.RequestCloseForm += wpfView_RequestCloseForm;
            view.RequestRemoveForm += wpfView_RequestRemoveForm;
            view.RequestPrintForm += wpfView_RequestPrintForm;
            view.RequestLinkForm += wpfView_RequestLinkForm;
            view.RequestNextFormField += wpfView_RequestNextFormField;

            view.ShowBottomBar = false;
            view.SetFocusFirstTextBox = true;

            // The window takes the view's estimate command, hosts the view in ContentPanel, and
            // forwards its own help and print requests. The itemization context menu is bound to
            // the window's view model so its commands act on the window, which is then shown
            // through the DialogPrompt command.
            var itemizationWindow = new ItemizationWindow(e.FormAddress, interactionModel, view.FormCommandsVM.EstimateCommand);
            itemizationWindow.ContentPanel.Child = view;
            itemizationWindow.ViewModel.RequestItemizationHelp += display_RequestHelp;
            itemizationWindow.ViewModel.RequestPrintItemization += wpfView_RequestPrintForm;
            view.FieldContextMenu = view.FormCommandsVM.ItemizationContextMenu;
            view.FieldContextMenu.DataContext = itemizationWindow.ViewModel;

            var promptProxy = new WpfDialogPromptProxy(itemizationWindow);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", promptProxy, new EventArgs());
        }

        /// <summary>
        /// Shared help handler for form views, the itemization window and the legacy history view;
        /// it passes type, screen id and popup flag straight to HelpService.
        /// </summary>
        internal void display_RequestHelp(object sender, DisplayHelpEventArgs e)
        {
            HelpService.Instance.DisplayHelp(e.Type, e.ScreenId, e.PopupHelp);
        }
        /// <summary>
        /// Displays a window that lists all available forms for the user to open.
        /// </summary>
        public void OpenAnyForm(TaxReturnProject activeTaxReturn)
        {
            // Forms chosen in the window go through Presenter_ShowForm, so they open
            // asynchronously via the ShowFormAsync message; ShowDialog blocks until the window
            // closes.
            var window = new OpenAnyFormWindow();
            window.ViewModel.ShowForm += Presenter_ShowForm;
            window.ShowDialog();
        }
        /// <summary>
        /// Show the Calculator.
        /// </summary>
        public void ShowCalculator(System.Windows.Forms.IWin32Window parentWindow)
        {
            // The calculator is created and shown only when none exists. An existing one, visible
            // or hidden, is shown again.
            if (ttCalculator == null)
            {
                ttCalculator = new Wpf.CalculatorView();
                if (Application.Current != null)
                {
                    // The main window becomes the owner when an Application exists, so the
                    // calculator stays attached to it.
                    ttCalculator.Owner = Application.Current.MainWindow;
                }
                ttCalculator.DataContext = new Forms.ViewModel.CalculatorViewModel();

                // The Closed handler clears the field so the next ShowCalculator builds a new
                // window, since a closed WPF window cannot be shown again.
                ttCalculator.Closed += myCalculator_FormClosed;

                ttCalculator.Show();
            }
            else
            {
                ttCalculator.Show();
            }
        }

        /// <summary>
        /// Detaches itself before clearing the field, so the closed window keeps no reference back
        /// to this controller.
        /// </summary>
        private void myCalculator_FormClosed(object sender, EventArgs e)
        {
            ttCalculator.Closed -= myCalculator_FormClosed;
            ttCalculator = null;
        }

        /// <summary>
        /// Hide the Calculator.
        /// </summary>
        public void HideCalculator()
        {
            // Hiding keeps the window and its state; ShowCalculator shows the same instance again.
            if (ttCalculator != null)
            {
                ttCalculator.Hide();
            }
        }
        /// <summary>
        /// Setting the flag updates every docked tab at once; popup windows are not touched, and
        /// tabs created later read the flag in ShowForm.
        /// </summary>
        public bool IsDockDragEnabled
        {
            get
            {
                return myIsDockDragEnabled;
            }
            set
            {
                myIsDockDragEnabled = value;
                if (myDockManager != null && myDockManager.DockContainer != null)
                {
                    foreach (DockManagerItem item in myDockManager.DockContainer.Items)
                    {
                        item.IsDragEnabled = IsDockDragEnabled;
                    }
                }
            }
        }
        /// <summary>
        /// True when the active group template supports the TaxSummary feature; for a state formset
        /// it also requires a non-empty state summary form name from the forms accessor. With no
        /// active context or template, false.
        /// </summary>
        public bool SupportsTaxSummary
        {
            get
            {
                TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;
                if (context != null && (null != context.ActiveGroupTemplate))
                {
                    bool supportsSummary = context.ActiveGroupTemplate.SupportsFeature(GroupTemplate.Feature.TaxSummary);
                    if (supportsSummary && !myTaxDataModelService.IsActiveFormsetFederal)
                    {
                        string summaryForm = TaxForms.Instance.FormsAccessor.Forms.GetStateTaxSummaryForm();
                        return !string.IsNullOrEmpty(summaryForm);
                    }
                    return supportsSummary;
                }
                return false;
            }
        }

        /// <summary>
        /// True when the active group template supports either TaxHistory or VisualAids; false with
        /// no active context or template.
        /// </summary>
        public bool SupportsTaxHistory
        {
            get
            {
                TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;
                if (context != null && (null != context.ActiveGroupTemplate))
                {
                    if (context.ActiveGroupTemplate.SupportsFeature(GroupTemplate.Feature.TaxHistory) ||
                        context.ActiveGroupTemplate.SupportsFeature(GroupTemplate.Feature.VisualAids))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Tests one bit of the agency scope flags: the result is true only when the MinnesotaRules
        /// bit is set, whatever other bits are set too. With no active context or template it stays
        /// false.
        /// </summary>
        public bool EnableTaxData
        {
            get
            {
                TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;
                
                // initialize the return value to non-active state unless state is resolved to be active
                bool enableTaxDataListView = false;
                if (context != null && (null != context.ActiveGroupTemplate))
                {
                    GroupTemplate.AgencyScopeType stateResult = context.ActiveGroupTemplate.AgencyScope;
                    // For a scope combining MinnesotaRules with another flag, the AND leaves
                    // exactly MinnesotaRules and the test passes; without that bit the AND is
                    // zero.
                    if ((stateResult & GroupTemplate.AgencyScopeType.MinnesotaRules) == GroupTemplate.AgencyScopeType.MinnesotaRules)
                    {
                        enableTaxDataListView = true;
                    }
                    else
                    {
                        enableTaxDataListView = false;
                    }
                }
                return enableTaxDataListView;
            }
        }

        /// <summary>
        /// True only when an active group template exists and supports the FormSearch feature.
        /// </summary>
        public bool SupportsSearch
        {
            get
            {
                TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;
                if (context != null && (null != context.ActiveGroupTemplate) &&
                    context.ActiveGroupTemplate.SupportsFeature(GroupTemplate.Feature.FormSearch))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Shows the tax history dialog when supported and returns whether it did. The legacy flag
        /// comes from configuration, defaulting to false. When set, a WpfFormView of the history
        /// form, without bottom bar or address tooltips, is built and handed to TaxHistoryView;
        /// otherwise TaxHistoryView gets null for that view.
        /// </summary>
        public bool ShowTaxHistory()
        {
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            bool shouldUseLegacyTaxForm = config.GetBoolean(ConfigKey.ShouldUseLegacyTaxForm, false);
            if (SupportsTaxHistory)
            {
                WpfFormView taxHistoryView = null;
                // Legacy or new Tax History
                if (shouldUseLegacyTaxForm == true)
                {
                    // Legacy History
                    string historyForm = TaxForms.Instance.FormsAccessor.Forms.GetTaxHistoryForm();
                    taxHistoryView = new WpfFormView(historyForm, 0, 0, null, null, "");
                    taxHistoryView.ShowBottomBar = false;
                    taxHistoryView.ShowAddressToolTips = false;
                    taxHistoryView.RequestDisplayItemization += wpfView_RequestDisplayItemization;
                    taxHistoryView.RequestDisplayHelp += display_RequestHelp;
                }

                var view = new TaxHistoryView(TaxForms.Instance.TaxHistory, shouldUseLegacyTaxForm, taxHistoryView);                
                var promptProxy = new WpfDialogPromptProxy(view);
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", promptProxy, new EventArgs());
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Federal formsets get the dedicated TaxSummaryView; state formsets send a metric and show
        /// the state summary form inside StateTaxSummaryView. Returns true once a view is published
        /// through DialogPrompt, false when the summary is not supported.
        /// </summary>
        public bool ShowTaxSummary()
        {
            if (SupportsTaxSummary && myTaxDataModelService != null)
            {
                Window view = null;
                if (myTaxDataModelService.IsActiveFormsetFederal)
                {
                    view = new TaxSummaryView();
                }
                else
                {
                    SendTaxSummaryViewMetrics();

                    string taxDetailForm = TaxForms.Instance.FormsAccessor.Forms.GetStateTaxSummaryForm();
                    var taxDetailView = new WpfFormView(taxDetailForm, 0, 0, null, null, "");
                    taxDetailView.ShowBottomBar = false;
                    taxDetailView.ViewModel.UseDefaultZoom = true;
                    view = new StateTaxSummaryView { ContentPanel = { Child = taxDetailView } };
                }

                if (view != null)
                {
                    var promptProxy = new WpfDialogPromptProxy(view);
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", promptProxy, new EventArgs());
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Publishes on the service mediator, whereas SendExitFormsModeMetrics uses the use-case
        /// mediator; FormsetType is fixed to State because only the state branch of ShowTaxSummary
        /// calls this.
        /// </summary>
        internal void SendTaxSummaryViewMetrics()
        {
            Dictionary<string, string> messageItems = new Dictionary<string, string>();
            messageItems["TaxSummaryView"] = "Tax Summary WPF View";
            messageItems["FormsetType"] = "State";
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent",
                this,
                new MetricsAggregatorEventArgs("TaxSummaryView", messageItems));
        }

        /// <summary>
        /// Mirrors the error view's expanded state. The setter writes and publishes
        /// ShowFormErrorView only when the value changes, so assigning the current value raises no
        /// command. The getter goes through FormErrorView, which creates the view if needed.
        /// </summary>
        public bool IsFormErrorViewVisible
        {
            get
            {
                bool isVisible = false;
                if (FormErrorView != null)
                    isVisible = FormErrorView.ViewModel.IsExpanded;
                return isVisible;
            }
            set
            {
                if (FormErrorView != null && FormErrorView.ViewModel.IsExpanded != value)
                {
                    FormErrorView.ViewModel.IsExpanded = value;
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.ShowFormErrorView",
                        this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Reuses the first FormErrorWindow found among the application's windows by activating it.
        /// Otherwise it creates one for the shared TaxForms, with form requests routed through
        /// Presenter_ShowForm.
        /// </summary>
        public void ShowAllFormErrorsDialog(System.Windows.Forms.IWin32Window parentWindow)
        {
            FormErrorWindow errorsView = Application.Current != null
                ? Application.Current.Windows.OfType<FormErrorWindow>().FirstOrDefault()
                : null;
            if (errorsView == null)
            {
                errorsView = new FormErrorWindow(TaxForms.Instance);
                errorsView.ViewModel.ShowForm += Presenter_ShowForm;
                errorsView.Show();
            }
            else
                errorsView.Activate();
        }

      
        #region Private helper methods

        /// <summary>
        /// Disposes the open-forms view's view model and, separately, the view model held as
        /// DataContext, then detaches content and drops the reference so the view can be released.
        /// </summary>
        private void DisposeOpenFormsControl(object sender, EventArgs args)
        {
            if (myOpenFormsControl != null)
            {
                if (((OpenFormsView)myOpenFormsControl).ViewModel != null)
                {
                    ((OpenFormsView)myOpenFormsControl).ViewModel.Dispose();
                }

                if (myOpenFormsControl.DataContext != null)
                {
                    ((OpenFormsViewModel)myOpenFormsControl.DataContext).Dispose();
                }

                myOpenFormsControl.DataContext = null;
                myOpenFormsControl.Content = null;
                myOpenFormsControl = null;
            }
        }

        /// <summary>
        /// Removes the error view and dock manager from the display panel and clears their content;
        /// setting FormErrorView to null means the next access builds a new error view.
        /// </summary>
        private void DisposeFormsDisplayControl(object sender, EventArgs args)
        {
            if (myFormDisplayWorkspace != null)
            {
                if (FormErrorView != null)
                {
                    myFormDisplayWorkspace.Children.Remove(FormErrorView);
                    FormErrorView.Content = null;
                    FormErrorView = null;
                }

                if (myDockManager != null)
                {
                    myFormDisplayWorkspace.Children.Remove(myDockManager);
                    myDockManager.Content = null;
                    myDockManager = null;
                }

                myFormDisplayWorkspace.DataContext = null;
                myFormDisplayWorkspace = null;
            }
        }

        /// <summary>
        /// Clearing the open-forms panel removes the open-forms view from it before the panel
        /// reference is dropped.
        /// </summary>
        private void DisposeOpenFormsWorkspace()
        {
            if (myOpenFormsWorkspace != null && myOpenFormsWorkspace.Children != null)
            {
                myOpenFormsWorkspace.Children.Clear();
                myOpenFormsWorkspace = null;
            }
        }

        /// <summary>
        /// Creates the open-forms view on first use. Its ShowForm requests go asynchronously
        /// through Presenter_ShowForm, and its ShowFormErrors request toggles
        /// IsFormErrorViewVisible.
        /// </summary>
        private UserControl OpenFormsControl
        {
            get
            {
                if (myOpenFormsControl == null)
                {
                    myOpenFormsControl = new OpenFormsView();
                    ((OpenFormsView)myOpenFormsControl).ViewModel.ShowForm += Presenter_ShowForm;
                    ((OpenFormsView)myOpenFormsControl).ViewModel.ShowFormErrors +=
                        (param0, param1) => IsFormErrorViewVisible = !IsFormErrorViewVisible;
                }

                return myOpenFormsControl;
            }
        }

        /// <summary>
        /// Lazily creates the error view for the current shared TaxForms, with next and previous
        /// requests routed to RequestFormError the same way as a form view's. Because the getter
        /// creates a view whenever the field is null, reading it after StopOpenForms builds a new
        /// one.
        /// </summary>
        internal FormErrorView FormErrorView {
            get
            {
                if (myFormErrorView == null)
                {
                    myFormErrorView = new FormErrorView(TaxForms.Instance);
                    myFormErrorView.ViewModel.RequestNextFormError += wpfView_RequestNextFormError;
                    myFormErrorView.ViewModel.RequestPreviousFormError += wpfView_RequestPreviousFormError;
                }

                return myFormErrorView;
            }
            private set { myFormErrorView = value; }
        }
        #endregion


        #region UseCase Event Handler
        /// <summary>
        /// Receives ShowFormAsync messages, including those Presenter_ShowForm publishes. ShowForm
        /// is queued on the dock manager's dispatcher, so it runs later on that thread, and nothing
        /// is shown when there is no dock manager. FormID is set from the address as passed in,
        /// before the queued ShowForm can fill in a resolved one. The navigation event is then
        /// queued with the same arguments.
        /// </summary>
        private void ShowFormAsyncHandler(object sender, EventArgs ea)
        {
            if (disposed)
                return;
            FormsDisplayEventArgs e = ea as FormsDisplayEventArgs;
            if (e != null)
            {
                if (myDockManager != null)
                {
                    myDockManager.Dispatcher.BeginInvoke(new Action(() => ShowForm(sender, e, null)), DispatcherPriority.Normal, new object[0]);
                }
                e.FormID = TaxForms.Instance.GetFormId(e.FormCopyAddress);
            }
            UseCaseMeditor.EventMediator.AsyncPublish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.TaxFormNavigatedEvent", sender, e);
        }

        /// <summary>
        /// Turns view-model show requests into an asynchronous ShowFormAsync message, which returns
        /// through ShowFormAsyncHandler.
        /// </summary>
        internal void Presenter_ShowForm(object sender, FormsDisplayEventArgs e)
        {
            UseCaseMeditor.EventMediator.AsyncPublish("Intuit.Dalvevik.Quaroria.UseCase.Commands.ShowFormAsync", sender, e);
        }

        /// <summary>
        /// Closing the tax return ends forms mode through StopOpenForms; the command result is
        /// null.
        /// </summary>
        private object CloseTaxReturnHandler(object sender, EventArgs ea)
        {
            if (disposed)
                return null;
            StopOpenForms();
            return null;
        }

        /// <summary>
        /// Follows the same path as wpfView_RequestDisplayItemization, but for service-layer
        /// requests: the data model builds the itemization, and a result without a form address
        /// shows nothing.
        /// </summary>
        private void ShowItemizationDisplayHandler(object sender, EventArgs ea)
        {
            if (disposed)
                return;
            ItemizationDisplayEventArgs e = ea as ItemizationDisplayEventArgs;
            if (e != null)
            {
                var args = myTaxDataModelService.CreateItemization(e);
                if (args != null && !string.IsNullOrEmpty(args.FormAddress))
                {
                    ShowItemization(args);
                }
            }
        }

        /// <summary>
        /// Link requests from the service layer reuse the form view's link handling.
        /// </summary>
        internal void RequestLinkHandler(object sender, EventArgs ea)
        {
            if (disposed)
                return;
            FormsDisplayEventArgs e = ea as FormsDisplayEventArgs;
            if (e != null)
            {
                wpfView_RequestLinkForm(sender, e);
            }
        }

        #endregion
        /// <summary>
        /// Header of the first tab with either selection flag; a non-string header, no selected tab
        /// or no dock manager gives an empty string.
        /// </summary>
        public string ActiveFormName
        {
            get
            {
                if (myDockManager != null)
                {
                    foreach (DockManagerItem item in myDockManager.DockContainer.Items)
                    {
                        if (item.IsSelected || item.IsTabSelected)
                        {
                            return ((item.Header is string) ? (item.Header as string) : string.Empty);
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Key of the first tab with either selection flag, or an empty string when nothing is
        /// selected or no dock manager exists. SetSelectedTabToNextIfAny and several commands treat
        /// empty as no active form.
        /// </summary>
        public string ActiveFormAddress
        {
            get
            {
                if (myDockManager != null)
                {
                    foreach (DockManagerItem item in myDockManager.DockContainer.Items)
                    {
                        if (item.IsSelected || item.IsTabSelected)
                        {
                            return (item.Key != null ? item.Key : string.Empty);
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Removes the selected form's copy; nothing happens when no tab is selected.
        /// </summary>
        public void RemoveForm()
        {
            if (!string.IsNullOrEmpty(ActiveFormAddress))
            {
                RemoveForm(ActiveFormAddress);
            }
        }


        /// <summary>
        /// Set true by ShowForm and false by StopOpenForms; ContainerCopyRemoved switches modes or
        /// reselects tabs only while it is true, and the tax data view receives its value.
        /// </summary>
        bool FormsModeActive { get; set; }

        /// <summary>
        /// Removes a container copy from the active project and closes its tab only on success. The
        /// open-forms list is refreshed and the error selection cleared in either case. A null or
        /// empty address returns false without calling the service.
        /// </summary>
        public bool RemoveForm(string formAddress)
        {
            if (string.IsNullOrEmpty(formAddress))
            {
                return false;
            }

            var ctx = new RemoveContainerCopyContext(myTaxDataModelService.ActiveTaxReturnProject);
            ctx.ContainerFormAddress = formAddress;
            bool result = myTaxDataModelService.RemoveContainerCopy(ctx);
            if (result)
            {
                CloseForm(formAddress);
            }

            var openFormsView = OpenFormsControl as OpenFormsView;
            if (openFormsView != null)
            {
                openFormsView.ViewModel.ForceRefresh();
            }
            if (FormErrorView != null)
                FormErrorView.ViewModel.SelectedFormField = null;
          
            return result;
        }
        /// <summary>
        /// Stored in the preferences configuration as bool.TrueString or bool.FalseString. A
        /// missing value defaults to false, and a stored value that bool.TryParse rejects also
        /// gives false, because TryParse sets its out value to false on failure.
        /// </summary>
        public bool ShowAddressToolTips
        {
            get
            {
                bool showToolTip = false;
                bool.TryParse(ConfigManager.GetString(ConfigConst.WntaPreferences,
                    myShowAddressToolTipsKey, bool.FalseString), out showToolTip);
                return showToolTip;
            }

            set
            {
                bool allownewTabs = value;
                ConfigManager.SetString(ConfigConst.WntaPreferences,
                    myShowAddressToolTipsKey, allownewTabs ? bool.TrueString : bool.FalseString);
            }
        }
    }
}
