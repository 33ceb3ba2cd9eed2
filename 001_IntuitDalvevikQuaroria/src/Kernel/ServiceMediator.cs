using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Quaroria.Kernel
{
    /// <summary>
    /// The mediators the services and the use cases talk through: commands (with answers) and
    /// events.
    /// </summary>
    public static class ServiceMediator
    {
        private static readonly ICommandMediator sCommandMediator = new LocalCommandMediator();
        private static readonly IEventMediator sEventMediator = new LocalEventMediator();

        public static ICommandMediator CommandMediator
        {
            get { return sCommandMediator; }
        }

        public static IEventMediator EventMediator
        {
            get { return sEventMediator; }
        }
    }
}
