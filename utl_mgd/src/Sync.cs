using System;
using System.Collections.Generic;
using System.Threading;

namespace utl_mgd
{
    /// <summary>
    /// A wait handle that carries a name for diagnostics.
    /// </summary>
    public abstract class SafeWaitHandle
    {
        protected readonly WaitHandle m_handle;
        private readonly string m_name;

        protected SafeWaitHandle(string name, WaitHandle h)
        {
            m_name = name;
            m_handle = h;
        }

        public bool WaitOne()
        {
            return m_handle.WaitOne();
        }

        public override string ToString()
        {
            return m_name;
        }
    }

    /// <summary>
    /// A process-local, re-entrant mutex; a non-zero second argument takes ownership at once.
    /// </summary>
    public class SafeMutex : SafeWaitHandle
    {
        public SafeMutex(string name) : this(name, 0)
        {
        }

        public SafeMutex(string name, int initially_owned) : base(name, new Mutex(initially_owned != 0))
        {
        }

        public void ReleaseMutex()
        {
            ((Mutex)m_handle).ReleaseMutex();
        }
    }

    /// <summary>
    /// A manual-reset event, created unset.
    /// </summary>
    public class SafeEvent : SafeWaitHandle
    {
        public SafeEvent(string name) : base(name, new ManualResetEvent(false))
        {
        }

        public void Set()
        {
            ((EventWaitHandle)m_handle).Set();
        }

        public void Reset()
        {
            ((EventWaitHandle)m_handle).Reset();
        }

        public bool WaitOneWithTimeout(int milliseconds)
        {
            return m_handle.WaitOne(milliseconds);
        }
    }

    /// <summary>
    /// A blocking queue of messages between threads.
    /// </summary>
    public class Mailbox<T>
    {
        private readonly Queue<T> m_queue = new Queue<T>();

        public void PutMessage(T msg)
        {
            lock (m_queue) {
                m_queue.Enqueue(msg);
                Monitor.PulseAll(m_queue);
            }
        }

        public T GetMessage()
        {
            lock (m_queue) {
                while (m_queue.Count == 0) {
                    Monitor.Wait(m_queue);
                }
                return m_queue.Dequeue();
            }
        }
    }

    /// <summary>
    /// Runs queued Functions one at a time, in order, on its own thread.
    /// </summary>
    public class TaskQueue : IDisposable
    {
        private readonly Queue<Function> m_tasks = new Queue<Function>();
        private readonly Thread m_thread;
        private bool m_running;
        private bool m_stopped;

        public TaskQueue()
        {
            m_thread = new Thread(Run);
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public void EnqueueTask(Function task)
        {
            lock (m_tasks) {
                if (m_stopped) {
                    return;
                }
                m_tasks.Enqueue(task);
                Monitor.PulseAll(m_tasks);
            }
        }

        /// <summary>
        /// Tasks waiting or running.
        /// </summary>
        public int Count()
        {
            lock (m_tasks) {
                return m_tasks.Count + (m_running ? 1 : 0);
            }
        }

        public void WaitEmpty()
        {
            lock (m_tasks) {
                while (m_tasks.Count > 0 || m_running) {
                    Monitor.Wait(m_tasks);
                }
            }
        }

        /// <summary>
        /// Drops waiting tasks, refuses new ones and ends the thread after the running task.
        /// </summary>
        public void Stop()
        {
            lock (m_tasks) {
                m_stopped = true;
                m_tasks.Clear();
                Monitor.PulseAll(m_tasks);
            }
        }

        public void Dispose()
        {
            Stop();
            if (Thread.CurrentThread != m_thread) {
                m_thread.Join();
            }
        }

        private void Run()
        {
            while (true) {
                Function task;
                lock (m_tasks) {
                    m_running = false;
                    Monitor.PulseAll(m_tasks);
                    while (m_tasks.Count == 0 && !m_stopped) {
                        Monitor.Wait(m_tasks);
                    }
                    if (m_stopped) {
                        return;
                    }
                    task = m_tasks.Dequeue();
                    m_running = true;
                }
                try {
                    task.Invoke0();
                } catch (Exception) {
                    // A failing task must not end the queue; the task reports its own errors.
                }
            }
        }
    }
}
