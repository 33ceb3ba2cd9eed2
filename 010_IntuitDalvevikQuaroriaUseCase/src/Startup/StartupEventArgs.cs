/*
 * Event arguments for startup events; they carry no data beyond EventArgs.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.Startup
{
    public class StartupEventArgs : System.EventArgs
    {
        public StartupEventArgs() : base() 
        { 
        }
    }
}
