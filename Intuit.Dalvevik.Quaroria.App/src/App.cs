using System;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Quaroria.Service.Entitlement;
using Intuit.Dalvevik.Quaroria.UseCase.Startup;

namespace Intuit.Dalvevik.Quaroria.App
{
    /// <summary>
    /// The program: runs startup under a splash window, then opens the main window.
    /// </summary>
    public class App : Application
    {
        private readonly LifeCycleUseCaseController myLifeCycle = new LifeCycleUseCaseController();

        [STAThread]
        public static void Main()
        {
            App app = new App();
            // Until the main window opens, closing the splash or a startup dialog must not end
            // the program.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            app.Run();
        }

        /// <summary>
        /// Startup throws ApplicationException when the user rejects the licence (or a step
        /// gives up); the program then ends without a main window.
        /// </summary>
        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            base.OnStartup(e);

            // The licence is shown through the dialog prompt before initializeMain runs.
            ServiceRegistration.SubscribeCommandHandlers();
            // So is the TaxDev formset selection, whose search asks the entitlement service (by Ioc)
            // for the edition.
            Ioc.Register<IEntitlementService>(EntitlementService.Instance);

            TextBlock status = new TextBlock { Margin = new Thickness(24), Text = "Starting..." };
            Window splash = new Window
            {
                Title = "Tax Preparation 2015",
                Content = status,
                Width = 420,
                Height = 120,
                WindowStyle = WindowStyle.ToolWindow,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            splash.Show();
            try
            {
                myLifeCycle.PerformStartup(InitializeMain, splash, text => status.Text = text);
            }
            catch (ApplicationException ex)
            {
                Logger.Instance().Error("Startup stopped", ex);
                Shutdown(1);
            }
            finally
            {
                splash.Close();
            }
        }

        private void InitializeMain(LifeCycleUseCaseController sender, UseCase.Startup.StartupEventArgs context)
        {
            ServiceRegistration.RegisterServices();

            MainWindow main = new MainWindow(sender);
            ServiceRegistration.DialogOwner = main;
            MainWindow = main;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            main.Show();
            main.Start();
            sender.StartupCompleted();
        }
    }
}
