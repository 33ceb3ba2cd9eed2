/*
 * Holds the string keys that name the events the application layer broadcasts. Each key is the
 * namespace plus a UseCaseEvents segment, so none can match the keys that use a Commands segment.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase
{
    /// <summary>
    /// Keys of the events published on UseCaseMeditor.EventMediator.
    /// </summary>
    public static class UseCaseEvents
    {
        public const string EventProgress = "Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress";
        public const string LiveCommunityStateChanged = "Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.LiveCommunityStateChanged";
        public const string TaxReturnProjectCreated = "Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.TaxReturnProjectCreated";
        public const string UpgradeScreenStatusChangedEvent = "Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.UpgradeScreenStatusChangedEvent";
    }
}
