/*
 * Static access to the shell's logger. It is read from FuegoPlayerShell.Logger on first use and
 * cached under a lock. While that value is null, each call asks the shell again.
 */
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Core
{
    public static class Logger
    {
        private static string mySyncObject = "SyncObject";
        private static ILogger myLogger = null;

        public static ILogger Instance()
        {
            lock (mySyncObject)
            {
                if (myLogger == null)
                {
                    myLogger = FuegoPlayerShell.Logger;
                }
                return myLogger;
            }
        }
    }
}
