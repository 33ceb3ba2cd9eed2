namespace Intuit.Dalvevik.Quaroria.UseCase
{
    /// <summary>
    /// Keys of the events published on UseCaseMeditor.EventMediator.
    /// </summary>
    public static class UseCaseEvents
    {
        public const string Progress = "Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.Progress";
        /// <summary>
        /// The same event as Progress.
        /// </summary>
        public const string EventProgress = Progress;
        public const string LiveCommunityStateChanged = "Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.LiveCommunityStateChanged";
        public const string TaxFormNavigatedEvent = "Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.TaxFormNavigatedEvent";
        public const string TaxReturnProjectCreated = "Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.TaxReturnProjectCreated";
        public const string UpgradeScreenStatusChangedEvent = "Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.UpgradeScreenStatusChangedEvent";
        public const string UserEnteredFormsModeFromInterview = "Intuit.Dalvevik.Quaroria.UseCase.UseCaseEvents.UserEnteredFormsModeFromInterview";
    }
}
