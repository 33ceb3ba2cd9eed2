using System;
using System.Linq;
using System.Windows;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// Class to map the event manager for taxReturn calcsComplete event.
    /// </summary>
    public class CalcsCompleteOnContainerEventManager : WeakEventManager
    {
        /// <summary>
        /// A single static slot shared by all sources: each StartListening overwrites it, so with
        /// several services it only holds the most recently registered one.
        /// </summary>
        private static ITaxDataModelService myService = null;

        /// <summary>
        /// Associates service events to delegate event methods
        /// </summary>
        /// <param name="source">the sender</param>
        protected override void StartListening(object source)
        {
            ITaxDataModelService service = (ITaxDataModelService)source;
            myService = service;
            // The service holds a strong reference to this manager, not to listeners;
            // WeakEventManager keeps listeners weakly referenced so they can be collected.
            service.CalcsCompleteOnContainer += new EventHandler<ContainerCopyEventArgs>(service_CalcsCompleteOnContainer);
        }

        /// <summary>
        /// Removes the event handler mapping for the sender and delegate method
        /// </summary>
        /// <param name="source">the sender</param>
        protected override void StopListening(object source)
        {
            ITaxDataModelService service = (ITaxDataModelService)source;
            // A new delegate over the same instance method compares equal, so this removes the
            // handler added in StartListening.
            service.CalcsCompleteOnContainer -= new EventHandler<ContainerCopyEventArgs>(service_CalcsCompleteOnContainer);

        }

        /// <summary>
        /// delegate for the service calsComplete event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void service_CalcsCompleteOnContainer(object sender, ContainerCopyEventArgs e)
        {
            // Forwards with sender, so the delivered source is the service that raised the event.
            DeliverEvent(sender, e);
        }

        /// <summary>
        /// Adds the recieving listener to the internal event
        /// </summary>
        /// <param name="source">the service sender for the event</param>
        /// <param name="listener">the recieving listener</param>
        public static void AddListener(ITaxDataModelService source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        /// <summary>
        /// Removes the recieving listener from the internal event
        /// </summary>
        /// <param name="source">the service sender for the event</param>
        /// <param name="listener">the recieving listener</param>
        public static void RemoveListener(ITaxDataModelService source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// Internalmanager used to hook up the weak event
        /// </summary>
        private static CalcsCompleteOnContainerEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(CalcsCompleteOnContainerEventManager);
                // One manager per type is kept by WeakEventManager; it is created on first use and
                // reused afterwards.
                CalcsCompleteOnContainerEventManager manager = (CalcsCompleteOnContainerEventManager)WeakEventManager.GetCurrentManager(managerType);

                if (manager == null) 
                {
                    manager = new CalcsCompleteOnContainerEventManager();
                    WeakEventManager.SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }

    }
}
