/*
 * Supplies a process-wide event mediator, which is created as a local mediator the first time
 * EventMediator is read and reused after that. It also defines fixed event-name strings and an
 * EventArgs type that carries a single name.
 */
using System;

[assembly: CLSCompliant(false)]
namespace Intuit.Tax.Installers.Setup
{
    public class ApplicationEventMediator
    {

        // Mediator for events.
        private static Intuit.Tax.Installers.Mediator.IEventMediator myEventMediator;
        public static Intuit.Tax.Installers.Mediator.IEventMediator EventMediator
        {
            get
            {
                if (myEventMediator == null)
                {
                    myEventMediator = new Intuit.Tax.Installers.Mediator.LocalEventMediator();
                }
                return myEventMediator;
            }
        }
        public readonly static string LaunchedSecondCopyOfSelfEvent = "Intuit.Tax.Installers.Setup.ApplicationEventMediator.LaunchedExecutableEvent";
        public readonly static string SecondCopyOfSelfWindowVisible = "Intuit.Tax.Installers.Setup.ApplicationEventMediator.SecondCopyOfSelfWindowVisible";
        public readonly static string LaunchedWithReinstallRetryMode = "Intuit.Tax.Installers.Setup.ApplicationEventMediator.LaunchedWithReinstallRetryMode";


    }
    public class ApplicationEventArgs : EventArgs
    {
        private string m_name;
        public string Name { get { return m_name; } }
        /// <summary>
        /// Stores the name as given; null is not rejected, so Name can return null.
        /// </summary>
        public ApplicationEventArgs(string name)
            : base()
        {
            m_name = name;
        }
    }
}
