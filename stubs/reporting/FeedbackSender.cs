// Stands in for the feedback server: feedback is appended to the local outbox instead of sent.
namespace Intuit.Dalvevik.Quaroria.Service.Reporter
{
    ///<summary>
    /// The feedback sender.
    ///</summary>
    public class FeedbackSender
    {
        private static readonly FeedbackSender myInstance = new FeedbackSender();

        ///<summary>Gets the sender.</summary>
        public static FeedbackSender Instance
        {
            get { return myInstance; }
        }

        ///<summary>Writes the feedback with where it was given to the outbox.</summary>
        public void Send(FeedbackStartContext context, string screenId, string text)
        {
            Outbox.Append("feedback.txt", context + "\t" + screenId + "\t" + (text ?? string.Empty).Replace("\r", " ").Replace("\n", " "));
        }
    }
}
