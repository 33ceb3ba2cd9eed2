namespace Intuit.Dalvevik.Map.Mediator
{
    /// <summary>
    /// Keys of the commands the framework's menus and keys send to the command targets.
    /// </summary>
    public static class Commands
    {
        public const string MoreAboutThisScreen = "Intuit.Dalvevik.Map.Mediator.Commands.MoreAboutThisScreen";
        public const string CalculatorPaste = "Intuit.Dalvevik.Map.Mediator.Commands.CalculatorPaste";
    }
}
