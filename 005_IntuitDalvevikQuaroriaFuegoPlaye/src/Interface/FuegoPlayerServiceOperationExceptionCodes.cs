using System.Windows;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface
{
    /// <summary>
    /// An enum to hold the list of exceptions which Fuego Player can raise.
    /// </summary>
    public enum FuegoPlayerServiceOperationExceptionCodes
    {
 
        /// <summary>
        /// The codes begin at 90000, so None is not zero.
        /// </summary>
        None = 90000,
 
        ScriptExecutionException = 90001,
 
        Unknown = 90002,
        }
}
