// Stands in for the Awesomium browser core: keeps only the core's life-cycle state (nothing here
// starts the core).
namespace Awesomium.Core
{
    ///<summary>
    /// The browser core.
    ///</summary>
    public static class WebCore
    {
        ///<summary>Gets a value indicating whether the core was started.</summary>
        public static bool IsInitialized { get; private set; }

        ///<summary>Gets a value indicating whether the core is shutting down.</summary>
        public static bool IsShuttingDown { get; private set; }

        ///<summary>Shuts the core down.</summary>
        public static void Shutdown()
        {
            IsShuttingDown = true;
            IsInitialized = false;
            IsShuttingDown = false;
        }
    }
}
