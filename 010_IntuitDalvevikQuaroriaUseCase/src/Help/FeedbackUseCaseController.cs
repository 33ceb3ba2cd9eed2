using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Quaroria.Service.Reporter;
using Intuit.Dalvevik.Quaroria.Service.Reporter.Reporter.WPF;

namespace Intuit.Dalvevik.Quaroria.UseCase.Help
{
    /// <summary>
    /// Use case controller for Feedback.
    /// </summary>
    public class FeedbackUseCaseController
    {
        /// <summary>
        /// Constructor of Feedback controller.
        /// Subscribe to feedback command that someone had asked us to do something.
        /// </summary>
        public FeedbackUseCaseController()
        {
            // Every instance subscribes its own handler, so each extra instance would open a
            // further dialog per command.
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Quaroria.UseCase.Commands.Feedback", OnFeedback);
        }

        private object OnFeedback(object sender, System.EventArgs args)
        {
            // Arguments of any other type are ignored, but the handler still returns true.
            FeedbackEventArgs feedbackArgs = args as FeedbackEventArgs;
            if (feedbackArgs != null)
            {
                FeedbackView feedback = new FeedbackView(feedbackArgs.StartContext, feedbackArgs.HelpContext);
                WpfDialogPromptProxy prompt = new WpfDialogPromptProxy(feedback);
                // The dialog is shown by whoever handles DialogPrompt. The proxy travels as the
                // sender.
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt", prompt, new System.EventArgs());
            }
 
            return true;
        }
    }
}
