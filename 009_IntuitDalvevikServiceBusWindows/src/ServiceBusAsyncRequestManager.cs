/*
 * Runs one background task that keeps asking ServiceBus to execute a queued async request.
 * BeginProcessAsyncQ starts that task at most once, checking a flag before and again inside a
 * lock. It then sets the shared event the loop waits on. An exception in any pass is logged, and
 * the loop carries on.
 */
using Intuit.Dalvevik.ServiceBusWindows.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    public class ServiceBusAsyncRequestManager 
    {
        private static object syncLockObj = new Object();
        private static bool queueProcessingStarted = false;
        private static ManualResetEvent _syncEvent = new ManualResetEvent(false);

        public static ManualResetEvent SyncEvent
        {
            get { return _syncEvent; }
        }

        public static void BeginProcessAsyncQ()
        {
            if (!queueProcessingStarted)
            {
                lock (syncLockObj)
                {
                    if (!queueProcessingStarted)
                    {
                        Task t = new Task(() => ExecuteAsyncQueue());
                        t.Start();

                        // signal the other thread
                        SyncEvent.Set();
                        queueProcessingStarted = true;
                    }
                }
            }
        }

        /// <summary>
        /// Nothing in this class resets the event, so after the first Set each WaitOne returns at
        /// once and the loop keeps calling ExecuteAsyncRequest. The trace is written only when that
        /// call returns true.
        /// </summary>
        private static void ExecuteAsyncQueue()
        {
            while(true)
            {
                try
                {
                    SyncEvent.WaitOne();
                    bool processed = ServiceBus.ExecuteAsyncRequest();
                    if(processed)
                    {
                        Logger.Trace("ExecuteAsyncQ() : Processing async call");
                    }
                }
                catch(Exception ex)
                {
                    Logger.Error(ex.Message);
                }
            }
        }
    }
}
