namespace Intuit.Dalvevik.Quaroria.UseCase
{
    /// <summary>
    /// Keys of the commands published on UseCaseMeditor.CommandMediator (SwitchToInterview is an
    /// event on the service mediator).
    /// </summary>
    public static class UseCaseCommands
    {
        public const string DialogPrompt = "Intuit.Dalvevik.Quaroria.UseCase.Commands.DialogPrompt";
        public const string Feedback = "Intuit.Dalvevik.Quaroria.UseCase.Commands.Feedback";
        public const string SwitchActiveMode = "Intuit.Dalvevik.Quaroria.UseCase.Commands.SwitchActiveMode";
        public const string ToggleInterviewDisplayInfo = "Intuit.Dalvevik.Quaroria.UseCase.Commands.ToggleInterviewDisplayInfo";
        public const string SetInterviewToolTipInfo = "Intuit.Dalvevik.Quaroria.UseCase.Commands.SetInterviewToolTipInfo";
        public const string SwitchToInterview = "Intuit.Dalvevik.Quaroria.UseCase.Commands.SwitchToInterview";
    }
}
