using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Quaroria.UseCase
{
    /// <summary>
    /// The application layer's mediators, one pair for the process: CommandMediator carries the
    /// commands the use cases answer (new, open, save, prompts; Publish hands back the handler's
    /// answer) and EventMediator the events they broadcast (progress, metrics, return created).
    /// </summary>
    public static class UseCaseMeditor
    {
        private static readonly ICommandMediator myCommandMediator = new LocalCommandMediator();
        private static readonly IEventMediator myEventMediator = new LocalEventMediator();

        public static ICommandMediator CommandMediator
        {
            get { return myCommandMediator; }
        }

        public static IEventMediator EventMediator
        {
            get { return myEventMediator; }
        }
    }
}
