/*
 * Hosts the home base until a tax return is created or opened, then the interview and the open
 * forms, which the mode switch swaps between. Start subscribes the window to progress events and
 * to the mode-switch and form-error commands, builds the use case controllers and hands them to
 * the life cycle controller as a shutdown tree; the menu handlers use the controllers Start
 * creates, so Start must run before any menu is used. The TaxReturnCreated and TaxReturnClosed
 * handlers move the window between the home base and the return views, and the shared
 * myReturnShown flag tells them and the mode switch whether return views are up.
 * CommandTargetManager.Front follows the visible screen, so Help and the calculator reach the
 * controller in front. Closing asks every part through the RequestShutdown command, and only after
 * the window has closed does it publish ShutdownApplication and report completion to the life
 * cycle controller.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Service.Reporter;
using Intuit.Dalvevik.Quaroria.UseCase;
using Intuit.Dalvevik.Quaroria.UseCase.Forms;
using Intuit.Dalvevik.Quaroria.UseCase.Help;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase;
using Intuit.Dalvevik.Quaroria.UseCase.Interview;
using Intuit.Dalvevik.Quaroria.UseCase.Startup;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn;

namespace Intuit.Dalvevik.Quaroria.App
{
    /// <summary>
    /// The main window: the home base until a return is created or opened, then the interview,
    /// or the forms in forms mode. It is the workspace the interview and help show dialogs in.
    /// </summary>
    public partial class MainWindow : Window, IWorkspace
    {
        /// <summary>
        /// Mediator keys are plain strings, so each must match, character for character, the key
        /// its publisher or subscriber uses.
        /// </summary>
        public const string ShowFormErrorViewCommand = "Intuit.Dalvevik.Quaroria.UseCase.Commands.ShowFormErrorView";
        public const string RequestShutdownCommand = "Intuit.Dalvevik.Quaroria.UseCase.Commands.RequestShutdown";
        public const string ShutdownApplicationCommand = "Intuit.Dalvevik.Quaroria.UseCase.Commands.ShutdownApplication";
        public const string ServiceProgressEvent = "Intuit.Dalvevik.Quaroria.Kernel.ServiceEvents.Progress";

        /// <summary>
        /// Only this field is set by the constructor; every other controller field stays null until
        /// Start.
        /// </summary>
        private readonly LifeCycleUseCaseController myLifeCycle;
        private TaxReturnUseCaseController myTaxReturn;
        private FileMenu myFileMenu;
        private HomeBaseUseCaseController myHomeBase;
        private InterviewUseCaseController myInterview;
        private FormsUseCaseController myForms;
        private HelpUseCaseController myHelp;
        private FeedbackUseCaseController myFeedback;
        /// <summary>
        /// True from OnTaxReturnCreated until StopReturnViews; it keeps StopReturnViews from
        /// tearing down twice and keeps mode switches from showing return views when no return is
        /// open.
        /// </summary>
        private bool myReturnShown;
        /// <summary>
        /// Starts as an empty delegate so StopReturnViews can invoke it with no null check when no
        /// handler is registered.
        /// </summary>
        private EventHandler myControlRemoved = delegate { };

        public MainWindow(LifeCycleUseCaseController lifeCycle)
        {
            // Creates the named XAML elements (homeBasePanel, interviewHost, formsArea and the
            // menu items) that every later method touches.
            InitializeComponent();
            myLifeCycle = lifeCycle;
        }

        /// <summary>
        /// Subscribes the window's command handlers, starts the use case controllers and hands
        /// the shutdown tree to the life cycle controller.
        /// </summary>
        public void Start()
        {
            // Progress from the use case and service mediators ends in the same handler.
            UseCaseMeditor.EventMediator.Subscribe(UseCaseEvents.EventProgress, OnProgress);
            ServiceMediator.EventMediator.Subscribe(ServiceProgressEvent, OnProgress);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.SwitchActiveMode, OnSwitchActiveMode);
            UseCaseMeditor.CommandMediator.Subscribe(ShowFormErrorViewCommand, OnShowFormErrorView);

            myTaxReturn = new TaxReturnUseCaseController();
            // The handlers are attached before StartRuntimeCreation, so any created or closed
            // event raised from then on reaches the window.
            myTaxReturn.TaxReturnCreated += OnTaxReturnCreated;
            myTaxReturn.TaxReturnClosed += OnTaxReturnClosed;
            myTaxReturn.StartRuntimeCreation();
            myFileMenu = new FileMenu(myTaxReturn);

            myHomeBase = new HomeBaseUseCaseController();
            myHomeBase.Start(homeBasePanel);
            // Until a return is shown, commands sent to the front target (such as Help) go to the
            // home base.
            CommandTargetManager.Front = myHomeBase;
            myInterview = new InterviewUseCaseController();
            // Routed through the same mode switch as the mediator command, so it shows the
            // interview only while a return is shown.
            myInterview.SwitchToInterview += (sender, e) => OnSwitchActiveMode(sender, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.TaxReturn));
            myForms = new FormsUseCaseController();
            // The calculator pastes into the form in front through the command targets.
            CommandTargetManager.Register(myForms);
            myHelp = new HelpUseCaseController();
            myHelp.Start(this);
            myFeedback = new FeedbackUseCaseController();

            // ShutdownTree disposes its parts last first (myHelp, myForms, myInterview,
            // myHomeBase, myTaxReturn) and then calls Application.Current.Shutdown.
            myLifeCycle.InitializeShutdownManager(new ShutdownTree(() => Application.Current.Shutdown(), myTaxReturn, myHomeBase, myInterview, myForms, myHelp));
        }

        #region IWorkspace

        public void RegisterWorkspaceControlRemoved(EventHandler handler)
        {
            // Handlers receive, as sender, the interview content that StopReturnViews detaches
            // from interviewHost.
            myControlRemoved += handler;
        }

        public void UnregisterWorkspaceControlRemoved(EventHandler handler)
        {
            myControlRemoved -= handler;
        }

        #endregion

        #region Returns and modes

        private void OnTaxReturnCreated(object sender, TaxReturnCreatedEventArgs e)
        {
            // A return can be created while another is shown; the old views are torn down first,
            // and the call returns at once when none are up.
            StopReturnViews();
            myHomeBase.Stop();
            homeBasePanel.Visibility = Visibility.Collapsed;

            // The interview is started with the event's mode before its content is read into
            // interviewHost.
            myInterview.Start(this, e.Mode);
            myForms.StartOpenForms(openFormsPanel, formDisplayPanel);
            myReturnShown = true;
            interviewHost.Content = myInterview.InterviewContent;
            formErrorsItem.IsEnabled = true;
            // A new return always opens with the interview visible, the forms hidden and the
            // interview in front.
            ShowMode(SwitchActiveModeEventArgs.Mode.TaxReturn);
        }

        private void OnTaxReturnClosed(object sender, TaxReturnClosedEventArgs e)
        {
            // Tear-down comes first so the removed interview content is reported before the home
            // base is restarted.
            StopReturnViews();
            interviewHost.Visibility = Visibility.Collapsed;
            formsArea.Visibility = Visibility.Collapsed;
            homeBasePanel.Visibility = Visibility.Visible;
            myHomeBase.Start(homeBasePanel);
            CommandTargetManager.Front = myHomeBase;
        }

        private void StopReturnViews()
        {
            if (!myReturnShown)
            {
                return;
            }
            myReturnShown = false;
            // Captured before clearing so the removal handlers get the control that was actually
            // removed.
            object content = interviewHost.Content;
            interviewHost.Content = null;
            // Listeners hear of the removal before the interview controller is stopped.
            myControlRemoved(content, EventArgs.Empty);
            myInterview.Stop();
            myForms.StopOpenForms();
            formErrorsItem.IsEnabled = false;
        }

        private object OnSwitchActiveMode(object sender, EventArgs args)
        {
            SwitchActiveModeEventArgs modeArgs = args as SwitchActiveModeEventArgs;
            // Arguments of any other type, and switches made while no return is shown, are
            // ignored; the command answers null either way.
            if (modeArgs != null && myReturnShown)
            {
                ShowMode(modeArgs.ActiveMode);
            }
            return null;
        }

        private void ShowMode(SwitchActiveModeEventArgs.Mode mode)
        {
            // Example: Mode.Forms shows formsArea, collapses interviewHost and puts myForms in
            // front; any other mode shows the interview. The cast gives the conditional operator
            // one type.
            bool forms = mode == SwitchActiveModeEventArgs.Mode.Forms;
            formsArea.Visibility = forms ? Visibility.Visible : Visibility.Collapsed;
            interviewHost.Visibility = forms ? Visibility.Collapsed : Visibility.Visible;
            CommandTargetManager.Front = forms ? (ICommandTarget)myForms : myInterview;
        }

        private object OnShowFormErrorView(object sender, EventArgs args)
        {
            // Sets the menu check mark from the controller's state, so the item matches a change
            // made outside the menu.
            formErrorsItem.IsChecked = myForms.IsFormErrorViewVisible;
            return null;
        }

        /// <summary>
        /// A progress with a message shows it until one that is complete or has none.
        /// </summary>
        private void OnProgress(object sender, EventArgs args)
        {
            // Events that carry no ProgressEventArgs leave the status text unchanged.
            ProgressEventArgs progress = args as ProgressEventArgs;
            if (progress == null)
            {
                return;
            }
            // Invoke runs the update on the window's UI thread and blocks the caller until it has
            // run, so progress from another thread can set the text.
            Dispatcher.Invoke(new Action(() =>
            {
                // Example: "Saving" with Complete false shows "Saving"; Complete true, or a null
                // or empty message, clears the text.
                progressText.Text = progress.Complete || string.IsNullOrEmpty(progress.Message) ? string.Empty : progress.Message;
            }));
        }

        #endregion

        #region Menu and shutdown

        /// <summary>
        /// The items that need an open return are enabled while one is open; the recent files
        /// get an item each, which clicks its entry.
        /// </summary>
        private void File_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // SubmenuOpened bubbles up from nested submenus such as recentMenu; only the File menu
            // itself refreshes, so opening Recent does not rebuild its own items while it is open.
            if (e.OriginalSource != fileMenu)
            {
                return;
            }
            // These five items follow ReturnOpen; the sanitized-copy item is not among them.
            saveItem.IsEnabled = saveAsItem.IsEnabled = closeItem.IsEnabled = printItem.IsEnabled = pdfItem.IsEnabled = myFileMenu.ReturnOpen;
            // Rebuilt from the file menu's entries on each opening.
            recentMenu.Items.Clear();
            foreach (System.Windows.Forms.ToolStripItem entry in myFileMenu.RecentFiles)
            {
                // A WPF header treats "_" as the access-key mark, so literal underscores are
                // doubled first, and then the WinForms mark '&' becomes '_'. Example: "Tax_2&A"
                // becomes "Tax__2_A", shown as "Tax_2A" with A as its access key. Swapping the two
                // steps would double the new key mark.
                System.Windows.Controls.MenuItem item = new System.Windows.Controls.MenuItem { Header = entry.Text.Replace("_", "__").Replace('&', '_'), IsEnabled = entry.Enabled };
                // The lambda captures the foreach variable, which is fresh on each pass, so each
                // item clicks its own entry.
                item.Click += (s, a) => entry.PerformClick();
                recentMenu.Items.Add(item);
            }
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            myFileMenu.Open();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // false is plain Save; SaveAs_Click passes true.
            myFileMenu.Save(false);
        }

        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            myFileMenu.Save(true);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            myFileMenu.Close();
        }

        /// <summary>
        /// The forms' print request: in a trial it offers the purchase instead of printing.
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // The forms controller's print handler is called directly with the window and the
            // routed event arguments.
            myForms.wpfView_RequestPrintForm(this, e);
        }

        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            myFileMenu.SavePdf();
        }

        private void Sanitized_Click(object sender, RoutedEventArgs e)
        {
            myFileMenu.SaveSanitized();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Goes through OnClosing, so the exit can still be cancelled there.
            Close();
        }

        private void FormErrors_Click(object sender, RoutedEventArgs e)
        {
            // Copies the item's check state to the controller.
            myForms.IsFormErrorViewVisible = formErrorsItem.IsChecked;
        }

        /// <summary>
        /// Each filing item is enabled as the interview controller decides for its command (through
        /// a menu-item proxy, whose Enabled is copied to the item).
        /// </summary>
        private void Filing_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            foreach (System.Windows.Controls.MenuItem item in filingMenu.Items)
            {
                // A fresh proxy for each item on each opening; CanExecuteFilingCommand sets its
                // Enabled, which is then copied to the item. The item's Tag holds the command
                // name.
                IMenuItem state = new Map.UI.WinForm.ToolStripMenuItemProxy(new System.Windows.Forms.ToolStripMenuItem());
                myInterview.CanExecuteFilingCommand((string)item.Tag, state);
                item.IsEnabled = state.Enabled;
            }
        }

        private void Filing_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same Tag command name that Filing_SubmenuOpened checked for enablement.
            myInterview.ExecuteFilingCommand((string)((System.Windows.Controls.MenuItem)sender).Tag);
        }

        private void Calculator_Click(object sender, RoutedEventArgs e)
        {
            myForms.ShowCalculator(null);
        }

        /// <summary>
        /// The controller of the screen in front shows that screen's help.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // Relies on Front, which Start, ShowMode and OnTaxReturnClosed keep pointing at the
            // visible screen.
            CommandTargetManager.Front.Execute(Map.Mediator.Commands.MoreAboutThisScreen, EventArgs.Empty);
        }

        private void Feedback_Click(object sender, RoutedEventArgs e)
        {
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.Feedback, this, new FeedbackEventArgs(FeedbackStartContext.Keyword));
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            myHelp.InvokeAboutDialog();
        }

        /// <summary>
        /// Asks every part through the shutdown manager; any of them can keep the window open.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // A fresh CancelEventArgs is published; whatever Cancel the subscribers leave on it is
            // copied to e, so setting it keeps the window open.
            CancelEventArgs request = new CancelEventArgs();
            UseCaseMeditor.CommandMediator.Publish(RequestShutdownCommand, this, request);
            e.Cancel = request.Cancel;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Published only once the window has really closed; afterwards the life cycle
            // controller is told that shutdown is complete.
            UseCaseMeditor.CommandMediator.Publish(ShutdownApplicationCommand, this, EventArgs.Empty);
            myLifeCycle.ShutdownCompleted();
        }

        #endregion
    }
}
