namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface
{
    /// <summary>
    /// Codes start at 90000 and rise by one, so None is 90000 and Unknown is 90003.
    /// </summary>
    public enum FlowControllerServiceOperationExceptionCodes
    {
        /// <summary>
        /// Empty exception, used by default
        /// </summary>
        None = 90000,

        /// <summary>
        /// Script Execution Error
        /// </summary>
        ScriptExecutionException = 90001,

        /// <summary>
        /// Javascript initialization error
        /// </summary>
        InitializationException = 90002,

        /// <summary>
        /// Unknown error
        /// </summary>
        Unknown = 90003

    }
}
