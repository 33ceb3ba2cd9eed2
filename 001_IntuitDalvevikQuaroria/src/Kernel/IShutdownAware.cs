namespace Intuit.Dalvevik.Quaroria.Kernel
{
    /// <summary>
    /// A part of the application that takes part in shutdown: asked first whether it can stop,
    /// then told to stop.
    /// </summary>
    public interface IShutdownAware
    {
        bool CanShutdown();

        void Shutdown();
    }
}
