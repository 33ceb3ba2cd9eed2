/*
 * Controller for help actions. Start binds a workspace after clearing any previous one, and the
 * HelpService getter resolves the help service or registers the singleton fallback with the
 * container. InvokeAboutDialog first waits, with a progress prompt, for the tax data model runtime
 * to exist, then shows the About dialog modally over the main window. Stop and Dispose release the
 * held control, and Stop also closes the help window and detaches from the workspace.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.Service.Help;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.UseCase.Help.Wpf;
using Intuit.Dalvevik.Quaroria.UseCase.TaxReturn;

namespace Intuit.Dalvevik.Quaroria.UseCase.Help
{
    /// <summary>
    /// Help Controller class sets up the user controls that emulates the Help File User Controls
    /// </summary>
    public class HelpUseCaseController : IDisposable
    {
        private const string NoCurrentTopic = "NoCurrentTopic";

        private IWorkspace myWorkspace;
        private System.Windows.Forms.Control myUserControl;
        private IHelpService myHelpService;
        private Window myWpfHelpDialog;

        #region Construction and Destruction

        public void Start(IWorkspace workspace)
        {
            // Calling Stop first makes repeated Start calls release the previous workspace and
            // control before rebinding.
            Stop();

            // store away the help display window, get the workspace
            myWorkspace = workspace;

            // make sure the help service is resolved and registered
            IHelpService helpService = HelpService;
        }

        public void Stop()
        {
            if (myWpfHelpDialog != null)
            {
                myWpfHelpDialog.Close();
            }

            if (myWorkspace != null)
            {
                // The DisposeControl handler is removed before the reference is dropped, so a
                // later workspace removal no longer reaches this controller.
                myWorkspace.UnregisterWorkspaceControlRemoved(DisposeControl);
                myWorkspace = null;
            }
            // Passing the held control as the sender satisfies the identity check in
            // DisposeControl.
            DisposeControl(myUserControl, new EventArgs());
        }

        void DisposeControl(object sender, EventArgs args)
        {
            // The control is disposed only when the removed control is the one this controller
            // holds. Other removals are ignored.
            if (myUserControl != null && myUserControl == sender)
            {
                myUserControl.Dispose();
                myUserControl = null;
            }
        }

        #endregion Construction and Destruction

        #region Properties

        public IHelpService HelpService
        {
            get
            {
                // Every read resolves again, overwriting the cached field. When nothing is
                // registered, the singleton is registered so later resolves find it.
                myHelpService = Ioc.TryResolve<IHelpService>();
                if (myHelpService == null)
                {
                    myHelpService = Intuit.Dalvevik.Quaroria.Service.Help.HelpService.Instance;
                    Ioc.Register<IHelpService>(myHelpService);
                }
                return myHelpService;
            }
            set
            {
                // Null clears the field but leaves any earlier registration in place, and the next
                // get resolves that registration again.
                if (value != null)
                {
                    Ioc.Register<IHelpService>(value);
                }
                myHelpService = value;
            }
        }


        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Invoke the about dialog.
        /// Before doing so, form scan to get the Tdm in a non-null state.
        /// </summary>
        public void InvokeAboutDialog()
        {
            // This blocks the calling thread for up to the scan timeout before the view model and
            // dialog are created.
            DoFormScanForHelp(UserPrompts.ProgressAboutTurboTaxFormScan);
            AboutView about = new AboutView();
            if (about != null && Application.Current != null)
            {
                // ShowDialog blocks until the user closes the About window.
                about.Owner = Application.Current.MainWindow;
                about.ShowDialog();
            }            
        }

        private void ShowProgress(string prompt)
        {
            ProgressEventArgs pe = new ProgressEventArgs("accesshelpformscan", prompt, true);
            // The progress is marked manual and is only closed by the Complete event that
            // CloseProgress publishes.
            pe.Manual = true;

            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress", this, pe);
        }

        private void CloseProgress()
        {
            // An otherwise empty argument with Complete set tells listeners to close the progress
            // prompt opened by ShowProgress.
            ProgressEventArgs pe = new ProgressEventArgs();
            pe.Complete = true;
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress", this, pe);
        }

        Stopwatch myHelpScanTimer = new Stopwatch();

        /// <summary>
        /// Value in milliseconds (10 seconds), checked against the stopwatch in DoFormScanForHelp.
        /// </summary>
        long MaxWaitTime = 10000;

        private void DoFormScanForHelp(string message)
        {
            ITaxDataModelService tdmservice = Ioc.TryResolve<ITaxDataModelService>();
            // If the service is missing or the runtime already exists, no progress prompt is shown
            // and nothing waits.
            if (tdmservice != null && tdmservice.ActiveRuntime == null)
            {
                ShowProgress(message);

                myHelpScanTimer.Reset();
                myHelpScanTimer.Start();
                // The runtime is polled once per second. For example, a runtime ready after 2.5 s
                // is seen at about 3 s, and at worst the wait ends after about 10 s even with no
                // runtime.
                while ((myHelpScanTimer.ElapsedMilliseconds < MaxWaitTime)
                    && tdmservice.ActiveRuntime == null)
                {
                    System.Threading.Thread.Sleep(1000);
                }
                myHelpScanTimer.Stop();

                CloseProgress();
            }
        }
        /// <summary>
        /// Invoke the moreaboutthisscreen help.
        /// </summary>
        public void GoToMoreAboutThisScreen()
        {
            if (this.HelpService != null)
            {
                // The help is requested as live-page help with an empty topic.
                HelpService.DisplayHelp(HelpType.LivePageHelp, string.Empty, false);
            }
        }

        /// <summary>
        /// Shutsdown this app instance gracefully
        /// </summary>
        private void ShutdownAppGracefully()
        {
            if (Application.Current != null)
            {
                // When a WPF application exists, it shuts down with exit code 0. Otherwise the
                // process is killed at once.
                Application.Current.Shutdown(0);
            }
            else
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        #endregion Public Methods


        #region IDisposable Members

        bool disposed;

        /// <summary>
        /// Expose Disposed state to subclasses so we can remove
        /// event handlers from singleton classes.
        /// </summary>
        internal bool IsDisposed
        {
            get { return disposed; }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The control is released only from Dispose(), never from the finalizer, where it
                // may already be finalized.
                if (disposing)
                {
                    if (myUserControl != null)
                    {
                        myUserControl.Dispose();
                        myUserControl = null;
                    }
                }
            }
            // The flag is set even when the object was already disposed, so repeated calls do
            // nothing.
            disposed = true;
        }

        /// <summary>
        /// Overridden destructor
        /// </summary>
        ~HelpUseCaseController()
        {
            // The finalizer passes false so managed objects are left alone.
            Dispose(false);
        }

        #endregion
    }
}
