using System;
using System.Collections;
using System.Threading;
namespace CrtImplementationDetails
{
    /// <summary>
    /// Holds a collection of methods to call during the unloading of a C++/CLI
    /// module.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
        /// <summary>
        /// The object used to create a critical section that prevents to threads
        /// from accessing the singleton object's methods simultaneously.
        /// </summary>
        private static Object @lock = new Object();

        /// <summary>
        /// The singleton ModuleUninitializer object.
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        /// <summary>
        /// Adds a delegate to call during the unloading of a C++/CLI module.
        /// </summary>
        /// <param name="handler">The delegate to call during shutdown.</param>
        [System.Security.SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            // flag tells the finally block whether the lock was actually taken. Monitor.Enter with
            // a ref bool sets it even when interrupted, so Exit runs only while the lock is held.
            bool flag = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref flag);
                // Prepares the handler ahead of time, so it can run during unload without further
                // compilation in a constrained region.
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
                // Stack order means handlers run last added first at unload.
                this.Push(handler);
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the
        /// ModuleUninitializer class.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // ProcessExit is subscribed as well because DomainUnload is not raised for the default
            // application domain.
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        /// <summary>
        /// The handler invoked when the application domain is unloaded. This
        /// handler calls the singleton's methods.
        /// </summary>
        /// <param name="source">The event's originator.</param>
        /// <param name="arguments">Additional event information.</param>
        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
        [System.Security.SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            System.Collections.IEnumerator enumerator;

            bool flag = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref flag);
                    // Handlers run while the lock is held, so an AddHandler call from another
                    // thread waits until all of them finish.
                    enumerator = GetEnumerator();
                    try
                    {
                        // An exception from one handler skips the rest, and the lock is still
                        // released by the outer finally.
                        while (enumerator.MoveNext())
                        {

                            ((EventHandler)enumerator.Current).Invoke(source, arguments);
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

    }
}
