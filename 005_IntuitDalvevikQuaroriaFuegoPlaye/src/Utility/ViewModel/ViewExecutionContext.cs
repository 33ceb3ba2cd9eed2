/*
 * Tells view models whether they run in the designer, under debugging, or live.
 */
namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel
{
    public enum ViewExecutionContext
    {
        DesignTime,
        DebugTime,
        RunTime
    }

}
