/*
 * Runs the application's startup sequence and owns its shutdown handshake. PerformStartup
 * registers services in the Ioc container in a fixed order: alert handling, the license prompt,
 * web and diagnostic services, session attributes, delivery, entitlement handlers, then data-store
 * and cloud services. It refreshes the splash window between stages and calls the caller's main
 * initializer last. InitializeShutdownManager stores the root of a shutdown tree and subscribes
 * two use-case mediator commands: a request that asks the tree whether shutdown may go ahead, and
 * an application shutdown that stops the WebCore and shuts the tree down once. ShutdownCompleted
 * removes those subscriptions, and both handlers share the myShutdownDone flag.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Intuit.Dalvevik.Quaroria.Service.Reporter;
using Intuit.Dalvevik.Quaroria.Service.Delivery;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.Service.CloudStore;
using Intuit.Dalvevik.Quaroria.Service.Entitlement;
using Intuit.Dalvevik.Quaroria.Service.Authentication;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Interface;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.Mediator;

using Intuit.Dalvevik.Quaroria.UseCase.Startup;
using Intuit.Dalvevik.Quaroria.UseCase.Startup.Wpf;
using Intuit.Dalvevik.Quaroria.UseCase.Startup.ViewModel;

namespace Intuit.Dalvevik.Quaroria.UseCase.Startup
{
    public class LifeCycleUseCaseController
    {
        /// <summary>
        /// Runs on the calling thread. splashWindow and updateSplashStatus may be null: splash
        /// updates are then skipped and delivery starts with no owner window. A rejected license
        /// throws ApplicationException from ShowLicenseDialog, which leaves this method before any
        /// later service is registered. initializeMain runs only after every registration, so it
        /// can resolve them.
        /// </summary>
        public void PerformStartup(InitializeMainHandler initializeMain, Window splashWindow, Action<string> updateSplashStatus)
        {
            Logger.Instance().Trace("LifeCycleUseCaseController.PerformStartup()");

            DateTime start;

            ////////////////////////////////////////////////////////////
            start = DateTime.Now;
            // Registered before anything else, with a factory that returns the shared AlertService
            // instance. It is resolved at once so its default handler is in place for the rest of
            // startup.
            Ioc.Register<IAlertService>(() => { return AlertService.Instance; });
            Ioc.Resolve<IAlertService>().SetDefaultAlertHandler();

            Logger.Instance().Trace("AlertService -- done in " + (DateTime.Now - start).TotalSeconds + " seconds");

            if (splashWindow != null && updateSplashStatus != null)
            {
                updateSplashStatus("OK, we know it's taking a little more than a moment...");
                // Invoking an empty delegate synchronously at Render priority blocks this thread
                // until the dispatcher reaches that priority. By then the status text set just
                // above has been laid out and drawn, before startup moves on.
                splashWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(delegate
                    {
                        // we simply need a mechanism to block the current execution until updates take effect
                        return;
                    }));
                Logger.Instance().Trace("Splashscreen.Update -- done Initializing message");
            }

            // Check to see if the license will need to change
            if (LicenseViewModel.IsShowLicense())
            {
                // Runs before delivery and entitlement start. If the user declines, the exception
                // thrown there ends PerformStartup here.
                ShowLicenseDialog(splashWindow);
            }

            Ioc.Register<IWebResponse, WebResponse>();

            ////////////////////////////////////////////////////////////
            Ioc.Register<IDiagnosticService, DiagnosticService>(true);

            // Failures inside are logged and swallowed, so IApplicationSessionAttribute can be
            // absent from the container after this call.
            InitApplicationSessionAttribute();
            
            ////////////////////////////////////////////////////////////
            start = DateTime.Now;
            Logger.Instance().Trace("DeliveryService.Startup");
            try {
                start = DateTime.Now;
                // The delivery service is registered before its Startup is called. When a splash
                // window exists, it is wrapped in a WinFormShim and passed as the owner; otherwise
                // Startup gets null.
                var deliveryServiceImpl = eDelivery.Instance;                
                Ioc.Register<IDeliveryService>(deliveryServiceImpl);
                if (splashWindow != null)
                {
                    deliveryServiceImpl.Startup(new WinFormShim(splashWindow));
                }
                else
                {
                    deliveryServiceImpl.Startup(null);
                }
                Logger.Instance().Trace("DeliveryService.Startup -- done in " + (DateTime.Now - start).TotalSeconds + " seconds");

                /////////////////////////////////////////////
                start = DateTime.Now;
                // This step only logs the metrics application ID, or "null" when there is no
                // instance. The timing line after it uses the Reporter.CheckUpdates label.
                var metricsService = MetricsEventService.Instance;
                if (metricsService != null)
                {
                    Logger.Instance().Trace("MetricsService Application ID " + metricsService.ApplicationId);
                }
                else
                {
                    Logger.Instance().Trace("MetricsService Application ID null");
                }

                Logger.Instance().Trace("Reporter.CheckUpdates -- done in " + (DateTime.Now - start).TotalSeconds + " seconds");

            }
            catch (System.IO.FileNotFoundException e)
            {
                // Only FileNotFoundException is absorbed: startup goes on without the delivery
                // steps that had not finished. Any other exception from this block leaves
                // PerformStartup.
                Logger.Instance().Error("Failed to load ESD: running without update");
                Logger.Instance().Error(e);
            }
            
            ////////////////////////////////////////////////////////////
            start = DateTime.Now;

            // The entitlement handler is registered before InitEntitlementService runs. The other
            // presenter callbacks are attached after init, and SetMachineId runs last.
            EntitlementService.Instance.RegisterEntitlementHandler(EntitlementPresenter.EntitlmentHandler);

            Logger.Instance().Trace("Register EntitlementHandler -- done in " + (DateTime.Now - start).TotalSeconds + " seconds");

            start = DateTime.Now;
            EntitlementService.Instance.InitEntitlementService();
                        
            EntitlementService.Instance.RegisterPurchaseHandler(EntitlementPresenter.InvokePurchaseDialog);
            EntitlementService.Instance.RegisterPurchaseStatesHandler(EntitlementPresenter.PurchaseStatesHandler);
            EntitlementService.Instance.RegisterPriceHandler(EntitlementPresenter.PriceHandler);
            EntitlementService.Instance.RegisterTaxReturnProjectCreatedHandler(EntitlementPresenter.TaxReturnProjectCreatedHandler);
            EntitlementService.Instance.RegisterInvokeSaveEntitlementsDialogHandler(EntitlementPresenter.InvokeSaveEntitlementsDialogHandler);
            EntitlementService.Instance.RegisterGetAvailableFreeStatesHandler(EntitlementPresenter.GetAvailableFreeStatesHandler);
            EntitlementService.Instance.RegisterIsStateEntitledHandler(EntitlementPresenter.IsStateEntitled);
            EntitlementService.Instance.SetMachineId();            
            
            // Purchase requests published on the service mediator are routed to OnPurchaseItems,
            // which opens the purchase dialog.
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.Service.Entitlement.IEntitlementServicePurchaseItems", OnPurchaseItems);

            Logger.Instance().Trace("Entitlement setup -- done in " + (DateTime.Now - start).TotalSeconds + " seconds");

            ////////////////////////////////////////////////////////////
            Ioc.Register<IAuthentication>(new AuthenticationImpl());
            // Data store, sync and cloud services are registered as ready-made instances, one per
            // interface.
            Ioc.Register<ITaxReturnDataStore>(new TaxReturnDataStoreService());
            Ioc.Register<ITaxReturnSync>(new TaxReturnSyncService());
            Ioc.Register<ICloudStoreService>(new CloudStoreService());

            ////////////////////////////////////////////////////////////
            if (splashWindow != null && updateSplashStatus != null)
            {
                updateSplashStatus("Thanks for your patience, we're almost there...");
                splashWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(delegate
                    {
                        // we simply need a mechanism to block the current execution until updates take effect
                        return;
                    }));
                Logger.Instance().Trace("Splashscreen.Update -- start Starting TurboTax");
            }

            ////////////////////////////////////////////////////////////

            if (TaxDevTools.IsTaxDevMode() && TaxDevTools.FormsetSelectionEnabled)
            {
                // Reached only when tax-dev mode is on and formset selection is enabled. If that
                // dialog returns false, Application.Shutdown is requested, but this method still
                // goes on to call initializeMain.
                ShowTaxDevGroupSelectionDialog();
            }

            ////////////////////////////////////////////////////////////
            if (initializeMain != null)
            {
                // The controller itself is the sender, with an empty StartupEventArgs.
                initializeMain(this, new StartupEventArgs());                
            }

            Logger.Instance().Trace("LifeCycleUseCaseController.PerformStartup() - done");
        }


        /// <summary>
        /// Reads the first-launch flag from the preferences configuration onto the shared
        /// ApplicationSessionAttribute, defaulting to true when the key is absent, then registers
        /// the instance. Any exception, including one from the configuration lookup, is logged and
        /// not rethrown.
        /// </summary>
        private void InitApplicationSessionAttribute()
        {
            try
            {
                ApplicationSessionAttribute applicationSessionAttribute = ApplicationSessionAttribute.Instance;
                var config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                applicationSessionAttribute.IsFirstLaunchAfterInstallation =
                    config.GetBoolean("TurboTax.App.PostFirstLaunchActionPending", true);
                Ioc.Register<IApplicationSessionAttribute>(applicationSessionAttribute);
            }
            catch (Exception e)
            {
                Logger.Instance().Error("LifeCycleUseCaseController.InitApplicationSessionAttribute() failed with exception : " + e);
            }
        }

        
        /// <summary>
        /// If the view model has exactly one form path item, it launches with that item and no
        /// dialog appears. Otherwise the dialog goes through the use-case mediator: a non-null
        /// false result shuts the application down, while a null or true result lets startup
        /// continue.
        /// </summary>
        internal void ShowTaxDevGroupSelectionDialog()
        {
            TaxDevGroupSelectionViewModel viewModel = new TaxDevGroupSelectionViewModel();

            if (viewModel.IsOnlyOneFormPathItem())
            {
                viewModel.LaunchWithOnlyFormPathItem();
                return;
            }
            TaxDevGroupSelectionView view = new TaxDevGroupSelectionView(viewModel);
            var presenter = new WpfDialogPromptProxy(view);
            object result = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", presenter, new EventArgs());

            if (result != null && !((bool)result))
            {
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Publishes the license dialog through the mediator, with the splash window, which may be
        /// null, as its parent. Convert.ToBoolean turns a null result into false, so a prompt that
        /// returns nothing counts as a rejection and throws ApplicationException.
        /// </summary>
        internal void ShowLicenseDialog(Window splashWindow)
        {
            LicenseView view = new LicenseView(new LicenseViewModel());
            IDialogPrompt presenter = new WpfDialogPromptProxy(view);
            presenter.Parent = splashWindow != null ? splashWindow : null; 
            
            bool userAcceptedLicense = Convert.ToBoolean(UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", presenter, new EventArgs()));
            if (!userAcceptedLicense)
            {
                throw new System.ApplicationException("UserRejectsLicense");
            }
        }


        public void StartupCompleted()
        {
        }


        #region Shutdown
        /// <summary>
        /// Root of the shutdown tree stored by InitializeShutdownManager. It is null before that
        /// call, and both handlers check for null.
        /// </summary>
        private IShutdownAware myShutdownTreeRoot;
        /// <summary>
        /// volatile, so a write on one thread is seen by reads on others. Once it is true, shutdown
        /// requests are always allowed and repeated shutdown commands skip the tree.
        /// </summary>
        private volatile bool myShutdownDone;

        /// <summary>
        /// Must be called before the shutdown commands are published to have any effect. Calling it
        /// again resets myShutdownDone to false and subscribes the handlers again.
        /// </summary>
        public void InitializeShutdownManager(IShutdownAware shutdownTreeRoot)
        {
            Logger.Instance().Info("LifeCycleUseCaseController::InitializeShutdownManager()");

            myShutdownTreeRoot = shutdownTreeRoot;
            myShutdownDone = false;

            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.RequestShutdown", RequestShutdownHandler);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.ShutdownApplication", ShutdownApplicationHandler);
        }

        /// <summary>
        /// Unsubscribes the same delegates that InitializeShutdownManager added; the tree root and
        /// the done flag keep their values.
        /// </summary>
        public void ShutdownCompleted()
        {
            Logger.Instance().Info("LifeCycleUseCaseController::ShutdownCompleted()");

            UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.RequestShutdown", RequestShutdownHandler);
            UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.ShutdownApplication", ShutdownApplicationHandler);
        }

        /// <summary>
        /// Returns the purchase dialog's result when the argument is a PurchaseEventArgs, and null
        /// for any other argument type.
        /// </summary>
        private object OnPurchaseItems(object sender, EventArgs ea)
        {
            PurchaseEventArgs purchaseEventArgs = ea as PurchaseEventArgs;
            if (purchaseEventArgs != null)
                return EntitlementPresenter.InvokePurchaseDialog(purchaseEventArgs.CommerceItems);

            return null;
        }
        
        /// <summary>
        /// Answers through CancelEventArgs.Cancel; the return value is always null. After shutdown
        /// is done, Cancel is cleared. Otherwise Cancel is set to the opposite of the tree's
        /// CanShutdown. With no tree root, or with args that are not CancelEventArgs, Cancel is
        /// left as it was.
        /// </summary>
        private object RequestShutdownHandler(object sender, EventArgs args)
        {
            Logger.Instance().Info("LifeCycleUseCaseController::RequestShutdownHandler()");

            var ea = args as CancelEventArgs;

            if (myShutdownDone)
            {
                Logger.Instance().Warn("LifeCycleUseCaseController::RequestShutdownHandler():We have already shutdown, so return TRUE");
                if (ea != null)
                {
                    ea.Cancel = false;
                }
            }
            else if (myShutdownTreeRoot != null)
            {
                bool canShutdown = myShutdownTreeRoot.CanShutdown();

                if (ea != null)
                {
                    ea.Cancel = !canShutdown;
                }
                Logger.Instance().Info("LifeCycleUseCaseController::RequestShutdownHandler(): CanShutdown=" + canShutdown);
            }
            else
            {
                Logger.Instance().Info("LifeCycleUseCaseController::RequestShutdownHandler(): myShutdownTreeRoot is NULL");
            }

            return null;
        }


        private object ShutdownApplicationHandler(object sender, EventArgs args)
        {
            Logger.Instance().Info("LifeCycleUseCaseController::ShutdownApplicationHandler()");

            try
            {
                // This check runs before the done flag is tested, so every call reaches it. The
                // IsShuttingDown guard stops Shutdown from being called again while a shutdown is
                // in progress, and a failure here is logged so the tree still shuts down.
                if (Awesomium.Core.WebCore.IsInitialized && !Awesomium.Core.WebCore.IsShuttingDown)
                {
                    Logger.Instance().Info("LifeCycleUseCaseController::ShutdownApplicationHandler() - Shutdown WebCore");
                    Awesomium.Core.WebCore.Shutdown();
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("LifeCycleUseCaseController::ShutdownApplicationHandler() - Error on Shutdown WebCore", e);
            }

            Logger.Instance().Info("LifeCycleUseCaseController::ShutdownApplicationHandler() - Shutdown Tree Root");

            // The flag is set before the tree's Shutdown is called. A repeated command therefore
            // returns here without shutting the tree down a second time, even if the first
            // Shutdown threw.
            if (myShutdownDone)
            {
                return null;
            }

            myShutdownDone = true;

            if (myShutdownTreeRoot != null)
            {
                myShutdownTreeRoot.Shutdown();
            }

            return null;
        }
        #endregion
    }
}
