using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Service.Community;
using Intuit.Dalvevik.Quaroria.Service.Entitlement;
using Intuit.Dalvevik.Quaroria.Service.Filing;
using Intuit.Dalvevik.Quaroria.Service.Help;
using Intuit.Dalvevik.Quaroria.Service.Import;
using Intuit.Dalvevik.Quaroria.Service.Interview;
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview;
using Intuit.Dalvevik.Quaroria.Service.Reporter;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.UseCase;
using Intuit.Dalvevik.Quaroria.UseCase.Commands;

namespace Intuit.Dalvevik.Quaroria.App
{
    /// <summary>
    /// Joins the services and the plain command handlers the way the program does. Startup
    /// (LifeCycleUseCaseController.PerformStartup) registers the alert, web response, diagnostic,
    /// delivery, session attribute, sign-in, data store, sync and cloud store services itself;
    /// this adds the ones the use cases resolve besides. Holds no WPF or WinForms type, so it
    /// runs under Mono.
    /// </summary>
    public static class ServiceRegistration
    {
        public const string ServiceDialogPromptCommand = "Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.DialogPrompt";
        public const string PurchaseStatesCommand = "Intuit.Dalvevik.Quaroria.UseCase.Commands.PurchaseStates";

        /// <summary>
        /// The window dialogs shown through the dialog prompt belong to when they name none (the
        /// main window once it is open); null shows them on their own.
        /// </summary>
        public static object DialogOwner { get; set; }

        /// <summary>
        /// Registers the services the use cases resolve that startup does not register, and
        /// subscribes the plain command handlers. initializeMain calls this.
        /// </summary>
        public static void RegisterServices()
        {
            Ioc.Register<ITaxDataModelService>(TaxDataModelService.Instance);
            Ioc.Register<ITaxReturnService>(TaxReturnService.Instance);
            Ioc.Register<IImportService>(new ImportService());
            Ioc.Register<IEntitlementService>(EntitlementService.Instance);
            Ioc.Register<IEntitlementPurchase>(EntitlementService.Instance);
            Ioc.Register<IFilingService>(FilingService.Instance);
            Ioc.Register<ICommunityService>(new CommunityService());
            Ioc.Register<IHelpService>(HelpService.Instance);
            // The interview controller registers its presenter when it starts; IInterview is that
            // presenter.
            Ioc.Register<IInterview>(() => Ioc.TryResolve<InterviewPresenter>());

            SubscribeCommandHandlers();
        }

        /// <summary>
        /// Subscribes the handlers of the dialog prompt, alert prompt, purchase states and
        /// metrics. The program calls this before startup too, because startup shows the licence
        /// through the dialog prompt; a second call changes nothing.
        /// </summary>
        public static void SubscribeCommandHandlers()
        {
            Join(UseCaseMeditor.CommandMediator, UseCaseCommands.DialogPrompt, ShowDialogPrompt);
            Join(ServiceMediator.CommandMediator, ServiceDialogPromptCommand, ShowDialogPrompt);
            Join(UseCaseMeditor.CommandMediator, CommandConstants.CommandAlertPrompt, AlertPrompt.Show);
            Join(UseCaseMeditor.CommandMediator, PurchaseStatesCommand, PurchaseStates);
            Join(UseCaseMeditor.EventMediator, MetricsEventContext.MetricsEvent, SendMetrics);
            Join(ServiceMediator.EventMediator, MetricsEventContext.MetricsEvent, SendMetrics);
        }

        /// <summary>
        /// Shows the IDialogPrompt that is the sender and answers its result (bool? for WPF
        /// windows, DialogResult for WinForms dialogs); null when the sender is none.
        /// </summary>
        internal static object ShowDialogPrompt(object sender, EventArgs args)
        {
            IDialogPrompt prompt = sender as IDialogPrompt;
            if (prompt == null)
            {
                return null;
            }
            if (prompt.Parent == null)
            {
                prompt.Parent = DialogOwner;
            }
            return prompt.ShowDialog();
        }

        /// <summary>
        /// Offers the states of a StateFulfillEventArgs for sale; answers whether they were bought.
        /// </summary>
        internal static object PurchaseStates(object sender, EventArgs args)
        {
            StateFulfillEventArgs states = args as StateFulfillEventArgs;
            if (states == null || states.StateList == null)
            {
                return null;
            }
            return EntitlementPresenter.PurchaseStatesHandler(states.StateList);
        }

        /// <summary>
        /// Hands a metrics event to the metrics sender.
        /// </summary>
        internal static void SendMetrics(object sender, EventArgs args)
        {
            MetricsAggregatorEventArgs metrics = args as MetricsAggregatorEventArgs;
            if (metrics == null)
            {
                return;
            }
            MetricsEventContext context = new MetricsEventContext(metrics.EventName);
            foreach (KeyValuePair<string, string> item in metrics.Data)
            {
                context.EventDetails[item.Key] = item.Value;
            }
            MetricsEventService.Instance.SendMetricsEvent(context);
        }

        private static void Join(ICommandMediator mediator, string key, Func<object, EventArgs, object> handler)
        {
            mediator.Unsubscribe(key, handler);
            mediator.Subscribe(key, handler);
        }

        private static void Join(IEventMediator mediator, string key, EventHandler handler)
        {
            mediator.Unsubscribe(key, handler);
            mediator.Subscribe(key, handler);
        }
    }
}
