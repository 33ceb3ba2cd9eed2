namespace Intuit.Dalvevik.Quaroria.UseCase.Commands
{
    /// <summary>
    /// Keys of use case commands, as the small business home base screens name them.
    /// </summary>
    public static class CommandConstants
    {
        public const string CommandAlertPrompt = "Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt";
        public const string CommandDialogPrompt = UseCaseCommands.DialogPrompt;
        public const string CommandNewTaxReturn = "Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn";
    }
}
