using System;

namespace Intuit.Dalvevik.Quaroria.Service.Reporter
{
    /// <summary>
    /// Defines the prepare feedback event args.
    /// This is used to customize the feedback start context and help context.
    /// </summary>
    public class FeedbackEventArgs : EventArgs
    {
        private FeedbackStartContext myStartContext;
        /// <summary>
        /// Left null by the constructor; handlers fill it in when customising help for the
        /// feedback.
        /// </summary>
        private HelpContext myHelpContext;

        /// <summary>
        /// class constructor, Sets the feedback start context
        /// to the event class member variable
        /// </summary>
        /// <param name="context">Event feedback runtime object</param>
        public FeedbackEventArgs(FeedbackStartContext context)
        {
            // The start context is fixed for the life of the event; only the help context is
            // settable.
            myStartContext = context;
        }

        /// <summary>
        /// Feedbackstart context for this event
        /// </summary>
        /// <value>Feedback start context for the event</value>
        public FeedbackStartContext StartContext
        {
            get
            {
                return myStartContext;
            }
        }

        /// <summary>
        /// Help context for this event
        /// </summary>
        /// <value>Help context for the event</value>
        public HelpContext HelpContext
        {
            get
            {
                return myHelpContext;
            }
            set
            {
                myHelpContext = value;
            }
        }
    }
}
