/*
 * Builds the engine in two steps. The constructor only sets up shared state: the initialized
 * event, the mutex and queue for deferred calls, the handle factory, the status map and the
 * pending region value. DoInitialize then creates the dependency manager, the interpreter and the
 * core, loads and starts front12, replays the queued calls under the mutex, and only then sets
 * m_initialized. The queries and DisposeManaged block on that event first, so none of them runs
 * against a half-built engine.
 */
namespace Engine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using utl_mgd;
    using depman;

    // MCFront12's start-up, shut-down and the IEngine queries that forward to front12.
    public partial class MCFront12
    {
        List<string> m_paths;

        /// <summary>
        /// Calls made before Initialize has finished queue behind m_deferred_tasks_mutex and
        /// replay in order; queries wait for m_initialized.
        /// </summary>
        public MCFront12(IFactoryCallbacks factory, int engine_id, IList<string> paths)
        {
            m_factory = factory;
            m_engine_id = engine_id;
            // A copy, so later changes to the caller's list do not change the load path used by
            // DoInitialize.
            m_paths = new List<string>(paths);
            m_initialized = new SafeEvent("engine initialized");
            m_deferred_tasks_mutex = new SafeMutex("engine deferred tasks");
            m_deferred_tasks = new Queue<Task>();
            m_handle_factory = new HandleFactory();
            m_status_map = new Hashtable();
            m_pending_region_value = new LabeledDictionary();
            // The factory hears of the engine before DoInitialize has run, while m_initialized is
            // still unset.
            if (m_factory != null) m_factory.OnCreate(this);
        }

        /// <summary>
        /// Starts the dependency manager and the interpreter, loads the front12 program found
        /// beside the engine's assembly or on the factory's paths, binds its hooks, then replays
        /// the calls queued meanwhile.
        /// </summary>
        void DoInitialize(object appData)
        {
            m_depman = new Depman();
            alnerex.Interpreter i = alnerex.Factory.NewInterpreter();
            i.add_dotnet_assembly(typeof(MCFront12).Assembly);
            i.add_dotnet_assembly(typeof(Depman).Assembly);
            i.add_dotnet_assembly(typeof(Elveno.Core).Assembly);
            i.add_dotnet_assembly(typeof(Elveno.Matrix).Assembly);
            i.add_to_load_path(Path.GetDirectoryName(typeof(MCFront12).Assembly.Location));
            foreach (string p in m_paths) i.add_to_load_path(p);
            m_interpreter = i;
            m_core = new MCCore12(m_depman, i);
            // find_file searches the load path, so the folders must be added before this line.
            i.load_file(i.find_file("front12.lisp"));
            // With a log directory set, the engine's calls are logged as a script (DocumentLogger).
            if (global::Module1.LogDirectory != null) i.set_special("front12.*logger*", new DocumentLogger(m_core.Nodes));
            init(i, appData as string);

            // Kept in a local because the field is set to null inside the try block, and the
            // finally block still has to release this mutex.
            SafeMutex m = m_deferred_tasks_mutex;
            m.WaitOne();
            try {
                while (m_deferred_tasks.Count > 0) m_deferred_tasks.Dequeue().Do();
                // Cleared while the mutex is still held, so no task can be queued between the last
                // Dequeue and the end of deferral.
                m_deferred_tasks_mutex = null;
            } finally {
                m.ReleaseMutex();
            }
            // Set only after the queue has drained, so a waiting query sees every replayed call
            // already applied.
            m_initialized.Set();
        }

        void DisposeManaged()
        {
            // Waiting here keeps the dependency manager from being stopped and disposed while
            // DoInitialize is still building on it.
            SafeEvent e = m_initialized;
            if (e != null) e.WaitOne();
            if (m_depman != null) {
                m_depman.StopWorkers();
                m_depman.Dispose();
                m_depman = null;
            }
            if (m_factory != null) m_factory.OnDestroy(this);
        }

        void WaitInitialized()
        {
            SafeEvent m = m_initialized;
            if (m != null) m.WaitOne();
        }

        /// <summary>
        /// The hooks' results come back as objects. Convert.ToInt32 turns them into ints, and the
        /// "is true" checks give false for null or any value that is not a boolean true.
        /// </summary>
        public virtual int GetPriority(int h) { WaitInitialized(); return Convert.ToInt32(m_get_priority.Invoke1(h)); }
        public virtual bool GetSynchronousCallbacks() { WaitInitialized(); return m_get_synchronous_callbacks.Invoke0() is true; }
        public virtual int IsBoundAt(int h, string nm) { WaitInitialized(); return Convert.ToInt32(m_is_bound_at.Invoke2(h, nm)); }
        public virtual int GetDefinition(string nm, int h) { WaitInitialized(); return Convert.ToInt32(m_get_definition.Invoke2(nm, h)); }
        public virtual bool IsRegionValueProtected(int h) { WaitInitialized(); return m_is_region_value_protected.Invoke1(h) is true; }
        public virtual bool EventCallbacksPermitted(int h) { WaitInitialized(); return m_event_callbacks_permitted.Invoke1(h) is true; }
        public virtual int ChildCount(int h) { WaitInitialized(); return Convert.ToInt32(m_child_count.Invoke1(h)); }
        public virtual int Child(int h, int index) { WaitInitialized(); return Convert.ToInt32(m_child.Invoke2(h, index)); }
        public virtual int Parent(int h) { WaitInitialized(); return Convert.ToInt32(m_parent.Invoke1(h)); }
        public virtual int GetNodeType(int h) { WaitInitialized(); return Convert.ToInt32(m_get_node_type.Invoke1(h)); }
    }
}
