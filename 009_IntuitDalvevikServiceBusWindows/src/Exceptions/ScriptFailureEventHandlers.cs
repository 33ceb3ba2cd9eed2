/*
 * Declares four event handler delegate types, one for each script failure kind, each taking the
 * sender and the args type for that failure.
 */
namespace Intuit.Dalvevik.ServiceBusWindows.Exceptions
{
    public  delegate void ScriptEngineFailedEventHandler(object sender,ScriptEngineFailedEventArgs a);
    public  delegate void ScriptExecuteFailedEventHandler(object sender, ScriptExecuteFailedEventArgs a);
    public  delegate void ScriptLoadFailedEventHandler(object sender, ScriptLoadFailedEventArgs a);
    public  delegate void UnknownFailureEventHandler(object sender, UnknownFailureEventArgs a);
}
