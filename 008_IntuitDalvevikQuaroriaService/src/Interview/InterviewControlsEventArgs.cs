/*
 * An event payload that carries a Screens object, which stays null until the sender assigns it.
 */
using System;

namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
    public class InterviewControlsEventArgs : EventArgs
    {
        public Screens.Screens InterviewScreens { get; set; }

        public InterviewControlsEventArgs()
        {
        }
    }
}
