/*
 * Runs queued delegates one at a time on a single background thread, which the constructor starts.
 * Callers enqueue under a lock on the internal queue. Two ManualResetEvents pass state between
 * threads: one wakes the worker when work may proceed, the other is signaled when the worker goes
 * idle. Pausing stops pickup after the current request. Close makes the worker finish its current
 * request, abandon any pending ones, run the closing delegate, and then signal idle.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace WorkSheetConverterControl.Model
{
    class RequestQueue
    {
        /// <summary>
        /// Also the lock object for all state here. Monitor is re-entrant, so the locking
        /// properties can be called from code that already holds the lock.
        /// </summary>
        private readonly Queue<Request> _queue = new Queue<Request>();
        private readonly Thread _service = new Thread(Run);
        /// <summary>
        /// Starts signaled because a new queue is idle. The worker also sets it while paused with
        /// items still waiting, so it means "idle", not "empty".
        /// </summary>
        private readonly ManualResetEvent _waitForEmptyQ = new ManualResetEvent(true);
        private readonly ManualResetEvent _waitForNonEmptyQ = new ManualResetEvent(false);
        private bool _isPaused;
        /// <summary>
        /// A non-null value doubles as the closed flag read by IsClosing.
        /// </summary>
        private Request _closing;

        public delegate void Request();

        public RequestQueue()
        {
            _service.Start(this);
        }

        /// <summary>
        /// Returns false and drops the request once Close has been called. The worker is woken only
        /// when not paused; a paused queue keeps the request until IsPaused is cleared.
        /// </summary>
        public bool QueueRequest(Request request)
        {
            Monitor.Enter(_queue);
            var rv = !IsClosing;
            if (rv)
            {
                _queue.Enqueue(request);
                if (CanProcessItems)
                {
                    _waitForEmptyQ.Reset();
                    _waitForNonEmptyQ.Set();
                }
            }
            Monitor.Exit(_queue);
            return rv;
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        private bool CanProcessItems
        {
            get
            {
                Monitor.Enter(_queue);
                var rv = !IsPaused && !IsClosing && Count > 0;
                Monitor.Exit(_queue);
                return rv;
            }
        }

        public bool IsPaused
        {
            get
            {
                Monitor.Enter(_queue);
                var value = _isPaused;
                Monitor.Exit(_queue);
                return value;
            }
            set
            {
                Monitor.Enter(_queue);
                _isPaused = value;
                // Clearing the pause wakes the worker if items are waiting, so pending requests
                // resume without a new enqueue.
                if (CanProcessItems)
                {
                    _waitForEmptyQ.Reset();
                    _waitForNonEmptyQ.Set();
                }
                Monitor.Exit(_queue);
            }
        }

        public bool WaitForEmpty(int millisecondTimeout)
        {
            return _waitForEmptyQ.WaitOne(millisecondTimeout);
        }

        /// <summary>
        /// Only the first call takes effect. Resetting the idle event makes WaitForEmpty block
        /// until the closing delegate has run.
        /// </summary>
        public void Close(Request lastRequest)
        {
            Monitor.Enter(_queue);
            if (!IsClosing)
            {
                _closing = lastRequest;
                _waitForEmptyQ.Reset();
                _waitForNonEmptyQ.Set();
            }
            Monitor.Exit(_queue);
        }

        private int Count
        {
            get { Monitor.Enter(_queue); var value = _queue.Count; Monitor.Exit(_queue); return value; }
        }

        private bool IsClosing
        {
            get { Monitor.Enter(_queue); var value = _closing != null; Monitor.Exit(_queue); return value; }
        }

        private static void Run(object parameter)
        {
            var requestQueue = parameter as RequestQueue;
            var queue = requestQueue._queue;
            while (!requestQueue.IsClosing)
            {
                while (requestQueue.CanProcessItems)
                {
                    Monitor.Enter(queue);
                    // Peek rather than Dequeue keeps the running request counted, so IsEmpty stays
                    // false until the request completes.
                    Request crtRequest = queue.Peek();   
                    Monitor.Exit(queue);

                    try
                    {
                        crtRequest();
                    }
                    catch (Exception e) 
                    { 
                        // A throwing request is logged to standard error and still dequeued, so
                        // one failure does not stall the queue.
                        Console.Error.WriteLine(e.StackTrace); 
                    }

                    Monitor.Enter(queue);
                    queue.Dequeue();
                    Monitor.Exit(queue);
                }

                Monitor.Enter(queue);
                // Rechecked under the lock so that a request enqueued just after the inner loop
                // exited isn't lost by resetting the wake-up event.
                if (!requestQueue.CanProcessItems)
                {
                    if (!requestQueue.IsClosing)
                    {
                        requestQueue._waitForEmptyQ.Set();
                        requestQueue._waitForNonEmptyQ.Reset();
                    }
                }
                Monitor.Exit(queue);

                // The one-second timeout also makes the loop recheck the closing and pause state
                // periodically.
                requestQueue._waitForNonEmptyQ.WaitOne(1000);

            }

            try
            {
                requestQueue._closing();
            }
            finally
            {
                // Set even if the closing delegate throws, so a caller blocked in WaitForEmpty(-1)
                // is released.
                requestQueue._waitForEmptyQ.Set();
            }
        }
    }
}
