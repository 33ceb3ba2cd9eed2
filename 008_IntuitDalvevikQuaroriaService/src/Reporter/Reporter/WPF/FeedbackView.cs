/*
 * A dialog that takes free-text feedback in a multi-line, wrapping text box and, on Send, hands
 * the text to FeedbackSender together with where feedback was started and the current help screen
 * id.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Service.Wpf;

namespace Intuit.Dalvevik.Quaroria.Service.Reporter.Reporter.WPF
{
    ///<summary>
    /// Takes the user's feedback and sends it.
    ///</summary>
    public class FeedbackView : DialogWindow
    {
        public FeedbackView(FeedbackStartContext startContext, HelpContext helpContext)
            : base("Feedback")
        {
            TextBox text = new TextBox { MinWidth = 300, MinHeight = 100, AcceptsReturn = true, TextWrapping = System.Windows.TextWrapping.Wrap };
            Body = Labeled("Tell us what you think:", text);
            // A null helpContext is allowed and sends a null help screen id.
            AddButton("Send", true, (s, e) => FeedbackSender.Instance.Send(startContext, helpContext != null ? helpContext.HelpScreenId : null, text.Text));
            AddButton("Cancel", false, null);
        }
    }
}
