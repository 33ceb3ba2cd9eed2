using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// Runs work items one after another on a background thread. Each item's completion is called
    /// with its result or exception on the thread (context) that queued it.
    /// </summary>
    public class BackgroundWorkerQueue
    {
        private readonly LinkedList<Action> myItems = new LinkedList<Action>();
        private bool myBusy;

        /// <summary>
        /// Queues work(argument); completed(result, error) follows it. A priority item goes ahead
        /// of the waiting ones.
        /// </summary>
        public void QueueWorkerItem<TArgument, TResult>(Func<TArgument, TResult> work, TArgument argument, Action<TResult, Exception> completed, bool priority)
        {
            if (work == null) throw new ArgumentNullException("work");
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, e) => e.Result = work((TArgument)e.Argument);
            worker.RunWorkerCompleted += (sender, e) =>
            {
                try
                {
                    if (completed != null)
                    {
                        completed(e.Error == null ? (TResult)e.Result : default(TResult), e.Error);
                    }
                }
                finally
                {
                    RunNext();
                }
            };
            Action start = () => worker.RunWorkerAsync(argument);
            lock (myItems)
            {
                if (priority)
                {
                    myItems.AddFirst(start);
                }
                else
                {
                    myItems.AddLast(start);
                }
                if (myBusy)
                {
                    return;
                }
                myBusy = true;
            }
            RunNext();
        }

        private void RunNext()
        {
            Action next;
            lock (myItems)
            {
                if (myItems.Count == 0)
                {
                    myBusy = false;
                    return;
                }
                next = myItems.First.Value;
                myItems.RemoveFirst();
            }
            next();
        }
    }
}
