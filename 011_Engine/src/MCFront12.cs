/*
 * Exposes a calculation engine hosted in a Lisp interpreter to .NET callers. Nearly every public
 * method forwards either to a Function that init looks up by name in the interpreter or to the
 * Depman object. Initialize starts a background thread. While m_deferred_tasks_mutex is non-null,
 * each mutating call is wrapped in a Task and queued, and each reading call first blocks on
 * m_initialized when that event is non-null. Every queued mutator has a public Do twin that
 * performs the real call, so the same code runs whether the call is immediate or replayed later.
 * Dictionary results pass through FilterDict, and node status notifications are de-duplicated by
 * CallNodeCallback.
 */
namespace Engine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using Mpl.Run;
    using utl_mgd;
    using Function = utl_mgd.Function;
    using depman;

    //
    // IMCEngine
    //
    
    public partial class MCFront12 : MarshalByRefObject, IEnginePriv, IBuiltin, IMCEngine, IEngineUnstable
    {
        IFactoryCallbacks m_factory = null;

        // Back end
        SafeEvent m_initialized;
        /// <summary>
        /// While this field is non-null, mutators must not reach the interpreter directly. Each one
        /// copies the field to a local, takes the mutex, re-checks the field, and then either
        /// queues a Task or runs at once. The local copy matters because another thread may set the
        /// field to null between the read and the lock.
        /// </summary>
        SafeMutex m_deferred_tasks_mutex;
        /// <summary>
        /// Deferred calls, in arrival order. In the shown code it is only touched while holding
        /// m_deferred_tasks_mutex. Because a Queue is first-in first-out, an AddAfter followed by
        /// an Update on the handle it returned are stored in that same order.
        /// </summary>
        Queue<Task> m_deferred_tasks;
        
        /// <summary>
        /// Hands out node handles at call time, even when the operation that uses the handle is
        /// only queued. This lets a caller get a usable handle back immediately.
        /// </summary>
        HandleFactory m_handle_factory;
        /// <summary>
        /// Kept so DoAddNodeCallback can republish the combined node callback as a Lisp special
        /// variable.
        /// </summary>
        alnerex.Interpreter m_interpreter;
        /// <summary>
        /// Multicast delegate that DoAddNodeCallback grows with +. It is null until the first
        /// callback is added.
        /// </summary>
        NodeCallback m_node_callback;
        /// <summary>
        /// Created lazily by DoStartNotify. While it is null, DoAddNotify and DoRemoveNotify do
        /// nothing, so window handles registered before StartNotify has run are not kept.
        /// </summary>
        MCEngCallbacks m_callbacks;
        /// <summary>
        /// Published to Lisp as *depman* in init. The busy, up-to-date, auto-calc, thread-count and
        /// queue-size queries read it directly rather than going through the interpreter.
        /// </summary>
        Depman m_depman;
        MCCore12 m_core;
        Scan m_scan;
        /// <summary>
        /// Passed to the Lisp initializer in init, and used as the key into ComponentSupport for
        /// every component registered through this engine.
        /// </summary>
        int m_engine_id;
        /// <summary>
        /// Maps a client handle to its last reported NodeStatus or to its compute count. NewStatus
        /// and IncrementComputeCount show the two ways such a table is used.
        /// </summary>
        Hashtable m_status_map;

        /// <summary>
        /// Of these three, only m_pending_region_value is read in the shown code: the async value
        /// getters return it in place of a computed result while calls are being deferred.
        /// </summary>
        LabeledDictionary m_default_region_value, m_pending_region_value, m_null_region_value;

        // Symbolic results over this size (in nodes) produce an error
        int m_symbolic_result_maximum_size;

        // Hooks into Core.o functions
        Function m_addafter,
                 m_addafter_and_set,
                 m_addbefore,
                 m_addbefore_and_set,
                 m_moveafter,
                 m_movebefore,
                 m_remove,
                 m_update,
                 m_set_priority,
                 m_get_priority,
                 m_set_auto_calc,
                 m_set_synchronous_callbacks,
                 m_get_synchronous_callbacks,
                 m_get_value_sync,
                 m_get_value_async,
                 m_get_value_at,
                 m_get_value_at_async,
                 m_get_value_after,
                 m_get_value_after_async,
                 m_get_value_before,
                 m_get_value_before_async,
                 m_get_last_available,
                 m_get_last_available_async,
                 m_is_bound_at,
                 m_set_value,
                 m_treat_as_ready,
                 m_protect_region_value,
                 m_is_region_value_protected,
                 m_add_region_after,
                 m_add_region_before,
                 m_add_child,
                 m_add_child_and_set,
                 m_adopt,
                 m_replace,
                 m_add_aggregate_after,
                 m_add_aggregate_after_and_set,
                 m_add_aggregate_before,
                 m_add_aggregate_before_and_set,
                 m_children,
                 m_child_count,
                 m_child,
                 m_parent,
                 m_get_top_nodes,
                 m_permit_event_callbacks,
                 m_event_callbacks_permitted,
                 m_enable_threading,
                 m_stop_workers,
                 m_set_num_threads,
                 m_wait_up_to_date,
                 m_start_workers,
                 m_unload,
                 m_get_option,
                 m_set_option,
                 m_set_options,
                 m_request_echo,
                 m_load_mpl_file_rec,
                 m_get_mpl_module_name,
                 m_get_defined,
                 m_get_definition,
                 m_get_dependencies,
                 m_get_dependents,
                 m_peek_value,
                 m_initialize,
				 m_recalculate_all,
                 m_get_variable,
                 m_set_variable,
                 m_unset_variable,
                 m_get_builtins,
                 m_get_node_type;

        /// <summary>
        /// Resolves a Lisp function by evaluating its name. If eval returns anything that is not a
        /// Function, the `as` cast yields null, and that null is stored in the hook field.
        /// </summary>
        static Function lispf(alnerex.Interpreter i, string fname)
        {
            return i.eval(fname) as Function;
        }

        /// <summary>
        /// Prepares the interpreter for this engine. It switches to the front12 package, publishes
        /// the .NET objects Lisp needs, registers helper functions and binds every hook field. Only
        /// after that does it run the Lisp initializer. m_depman, m_core, m_engine_id and
        /// m_handle_factory must already be set before this is called, because they are handed to
        /// Lisp here.
        /// </summary>
        void init(alnerex.Interpreter i, string appData)
        {
			// switch to front12 package 
			i.eval("(in-package \"front12\")");

			// things to which lisp needs references
            i.eval("(use-package \"dotnet\")");
            // The app-data path and the dependency manager are set as Lisp specials, so Lisp code
            // can read them without the values being passed as arguments.
            i.set_special("*app-data*", appData);
            i.set_special("*depman*", m_depman);

            // The Scan object is built from symbols interned in the interpreter, so it holds the
            // very symbols the Lisp side uses. It is stored in m_scan and also published as
            // front12.*scan*.
            Scan scan = new Scan(i.intern("front12.symbolic"),
                                 i.intern("front12.solveblock"),
                                 i.intern("front12.-PLACEHOLDER"),
                                 i.intern("front12.define-symeval"),
                                 i.intern("front12.define1-symbolic"),
                                 i.intern("front12.define-only-symbolic"),
                                 i.intern("front12.mc_solve"),
                                 i.intern("front12.unquote"),
                                 i.intern(":comma"),
                                 i.intern("front12.%bindings"),
                                 i.intern("front12.%bindings-range-looped"),
                                 i.intern("front12.%undefine-subscripts"));
            m_scan = scan;
            i.set_special("front12.*scan*", scan);

            // user-accessible helpers for lisp hackers
            i.add_function("front12", "update-runtime-options-unit-system", new UpdateRuntimeOptionsUnitSystem());
            // These helpers are registered under the front12 package, so Lisp code can call them
            // by name once init has run.
            i.add_function("front12", "expand-translator-defs", new ExpandTranslatorDefs());
			i.add_function("front12", "rekey-dict", new RekeyDict());
            i.add_function("front12", "error-dict-from-object", new _ErrorDictFromObject());
            i.add_function("front12", "tree-from-tag", new TreeFromTag());
            // Unlike the other helpers, this one receives the interpreter itself when it is
            // constructed.
            i.add_function("front12", "read-with-region-id", new ReadWithRegionID(i));
            i.add_function("front12", "has-errors", new HasErrors());
            i.add_function("front12", "merge-state", new MergeState());

			// bind to core.o functions
			m_addafter = lispf(i,"iengine/add-after");
            m_addafter_and_set = lispf(i,"iengine/add-after-and-set");
            m_addbefore = lispf(i,"iengine/add-before");
            m_addbefore_and_set = lispf(i,"iengine/add-before-and-set");
            m_moveafter = lispf(i,"iengine/move-after");
            m_movebefore = lispf(i,"iengine/move-before");
            m_remove = lispf(i,"iengine/remove");
            m_update = lispf(i,"iengine/update");
            m_set_priority = lispf(i,"iengine/set-priority");
            m_get_priority = lispf(i,"iengine/get-priority");
            m_set_auto_calc = lispf(i,"iengine/set-auto-calc");
            m_set_synchronous_callbacks = lispf(i,"iengine/set-synchronous-callbacks");
            m_get_synchronous_callbacks = lispf(i,"iengine/get-synchronous-callbacks");
            m_get_value_sync = lispf(i,"iengine/get-value-sync");
            m_get_value_async = lispf(i,"iengine/get-value-async");
            m_get_value_at = lispf(i,"iengine/get-value-at");
            m_get_value_at_async = lispf(i,"iengine/get-value-at-async");
            m_get_value_after = lispf(i,"iengine/get-value-after");
            m_get_value_after_async = lispf(i,"iengine/get-value-after-async");
            m_get_value_before = lispf(i,"iengine/get-value-before");
            m_get_value_before_async = lispf(i,"iengine/get-value-before-async");
            m_get_last_available = lispf(i,"iengine/get-last-available");
            m_get_last_available_async = lispf(i,"iengine/get-last-available-async");
            m_is_bound_at = lispf(i,"iengine/is-bound-at");
            m_set_value = lispf(i,"iengine/set-value");
            m_treat_as_ready = lispf(i,"iengine/treat-as-ready");
            m_protect_region_value = lispf(i,"iengine/protect-region-value");
            m_is_region_value_protected = lispf(i,"iengine/is-region-value-protected");
            m_add_region_after = lispf(i,"iengine/add-region-after");
            m_add_region_before = lispf(i,"iengine/add-region-before");
            m_add_child = lispf(i,"iengine/add-child");
            m_add_child_and_set = lispf(i,"iengine/add-child-and-set");
            m_adopt = lispf(i,"iengine/adopt");
            m_replace = lispf(i,"iengine/replace");
            m_add_aggregate_after = lispf(i,"iengine/add-aggregate-after");
            m_add_aggregate_after_and_set = lispf(i,"iengine/add-aggregate-after-and-set");
            m_add_aggregate_before = lispf(i,"iengine/add-aggregate-before");
            m_add_aggregate_before_and_set = lispf(i,"iengine/add-aggregate-before-and-set");
            m_children = lispf(i,"iengine/children");
            m_child_count = lispf(i,"iengine/child-count");
            m_child = lispf(i,"iengine/child");
            m_parent = lispf(i,"iengine/parent");
            m_get_top_nodes = lispf(i,"iengine/get-top-nodes");
            m_permit_event_callbacks = lispf(i,"iengine/permit-event-callbacks");
	        m_event_callbacks_permitted = lispf(i,"iengine/event-callbacks-permitted");
            m_enable_threading = lispf(i,"iengine/enable-threading");
            m_start_workers = lispf(i,"iengine/start-workers");
            m_stop_workers = lispf(i,"iengine/stop-workers");
            m_set_num_threads = lispf(i,"iengine/set-num-threads");
            m_wait_up_to_date = lispf(i,"iengine/wait-up-to-date");
            m_unload = lispf(i,"iengine/unload");
            m_get_option = lispf(i,"iengine/get-option");
            m_set_option = lispf(i,"iengine/set-option");
            m_set_options = lispf(i,"iengine/set-options");
            m_request_echo = lispf(i,"iengine/request-echo");
            m_load_mpl_file_rec = lispf(i,"iengine/load-mpl-file-rec");
            m_get_mpl_module_name = lispf(i,"iengine/get-mpl-module-name");
            m_get_defined = lispf(i,"iengine/get-defined");
            m_get_definition = lispf(i,"iengine/get-definition");
            m_get_dependencies = lispf(i,"iengine/get-dependencies");
            m_get_dependents = lispf(i,"iengine/get-dependents");
            m_peek_value = lispf(i,"iengine/peek-value");
            m_initialize = lispf(i,"iengine/initialize");
            m_recalculate_all = lispf(i,"iengine/recalculate-all");
            // These three are bound from the ibuiltin namespace and back the IBuiltin methods
            // GetVariable, SetVariable and UnsetVariable.
            m_get_variable = lispf(i,"ibuiltin/get-variable");
            m_set_variable = lispf(i,"ibuiltin/set-variable");
            m_unset_variable = lispf(i,"ibuiltin/unset-variable");
            m_get_builtins = lispf(i,"ibuiltin/get-builtins");
            // This is the only hook taken from the iengine-unstable namespace.
            m_get_node_type = lispf(i,"iengine-unstable/get-node-type");

            // Runs last because it uses the m_initialize hook bound just above. It passes the core
            // object, the engine id and the handle factory, so the Lisp side works with the same
            // handle source that the AddX methods draw from.
            m_initialize.Invoke3(m_core, m_engine_id, m_handle_factory);
        }

        /// <summary>
        /// Builds a reduced copy of a result dictionary. Only keys beginning with % are kept, and a
        /// null value becomes the string "&lt;null/&gt;". An %errors list is also copied, with its
        /// exceptions rewritten, under %errors-new. A null input gives null. An oversized symbolic
        /// %result replaces the whole answer with an error dictionary.
        /// </summary>
        IDictionary FilterDict(IDictionary d)
        {
            // Sparse representation of regions
            if (d == null)
                return null;

            // One slot more than the source dictionary, leaving room for the extra %errors-new
            // entry that is added alongside %errors.
            IDictionary filt = new Hashtable(d.Count + 1);
            
            try
            {
                // Guard against overly-large symbolic results
                if(d.Contains("%result")) 
                {
                    // If %result is not a SymbolicValue, the cast gives null. The size then counts
                    // as 0 and the size limit does not apply.
                    Mathcad.Automation.SymbolicValue sv = d["%result"] as Mathcad.Automation.SymbolicValue;
                    int sym_size = (sv != null) ? sv.Size : 0;

                    int max_sym_size = m_symbolic_result_maximum_size;
                    // The check is skipped while the limit is 0 or below. For example, with a
                    // limit of 1000 and a result of 1500 nodes, the method returns only %errors
                    // and %errors-new, each holding one AppException, and the rest of d is
                    // discarded.
                    if(max_sym_size > 0 && sv != null && sym_size > max_sym_size) {
                        ArrayList a = new ArrayList(1);
                        Exception e = new AppException("symbolic result too large");
                        a.Add(e);
                        filt["%errors"] = a;
                        filt["%errors-new"] = FilterErrors(a);
                        return filt;
                    }
                }
            }
            catch (Exception e)
            {
                // If the size check throws, d is replaced by the result of Module1.gg on the
                // exception, cast to IDictionary, and the loop below filters that result instead.
                d = global::Module1.gg(e) as IDictionary;
            }

            // Copies the keys to filt, iterating over the possibly replaced d.
            foreach(string key0 in d.Keys) {
                string key = key0;
                // A key that carries no labels is reduced to its name part before the lookup and
                // before it is stored.
                if (Labels.SplitLabels(key).Empty())
                    key = Labels.SplitName(key);

                object o = d[key];
                // %errors is stored twice. The raw list goes under its own key. The list with
                // rewritten exceptions goes under %errors-new. A null list puts "<null/>" into
                // %errors-new.
                if (key.Equals("%errors")) {
                    object v = o==null? "<null/>": FilterErrors(o);
                    filt["%errors-new"] = v;
                    filt[key] = o;
                }
                // Keys without a leading % are dropped, which is what makes the returned
                // dictionary sparse.
                if (key.StartsWith("%")) {
                    o = o==null? "<null/>": o;
                    filt[key] = o;
                }
            }

            return filt;
        }

        /// <summary>
        /// If v is a collection, its exceptions are rewritten one by one into a new ArrayList, and
        /// the original list is not changed. Any other object, including a non-collection error
        /// value, is returned unchanged. Each element of a collection must be an Exception, or the
        /// foreach cast throws InvalidCastException.
        /// </summary>
        object FilterErrors(object v)
        {
            ICollection c = v as ICollection;
            if (c != null) {
                ArrayList res = new ArrayList(c.Count);
                foreach (Exception e in c) {
                    res.Add(FilterException(e));
                }
                return res;
            }
            return v;
        }
        

        /// <summary>
        /// Rewrites an exception so its message is mangled through StringUtils.MangleForXAML. It
        /// recurses through InnerException, so a nested chain is rebuilt level by level. When
        /// Module1.fn gives null, the exception is returned as it is.
        /// </summary>
        Exception FilterException(Exception e)
        {
            AppException ae = global::Module1.fn(e);
            if (ae != null) {
                Exception inneretc = FilterException(ae.InnerException);
                string msg = ae.Message;
                // Only the text before the first tab is mangled, and the tab and everything after
                // it are appended unchanged. For example, "a<b\tdetail" becomes the mangled "a<b"
                // followed by "\tdetail". A message with no tab is mangled in full.
                int i = msg.IndexOf('\t');
                if (i == -1) {
                    msg = StringUtils.MangleForXAML(msg);
                } else {
                    msg = StringUtils.MangleForXAML(msg.Substring(0,i)) + msg.Substring(i);
                }
                // The rebuilt AppException keeps the original Argument and Handle, so callers can
                // still tie the error to its node.
                return new AppException(msg, inneretc, ae.Argument, ae.Handle);
            }
            return e;
        }

        // Make sure no file in dir is newer than file.
        bool CheckTimestamps(string file, string dir)
        {
            // Compares write times in UTC, which keeps the result independent of the local time
            // zone.
            System.IO.FileInfo fi = new System.IO.FileInfo(file);
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dir);

            DateTime lwt; DateTime m_lwt = fi.LastWriteTimeUtc;
            
            // GetFiles lists only the top level of dir. Subdirectories are not searched, and an
            // empty directory returns true.
            System.IO.FileInfo[] fis = di.GetFiles();
            
            for(int i = 0; i < fis.Length; i++) {
                lwt = fis[i].LastWriteTimeUtc;
                // Returns false as soon as any file was written strictly later than file. Equal
                // times pass, so a directory containing only file itself returns true.
                if( DateTime.Compare(m_lwt, lwt) < 0 )
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Records s as the handle's latest status and reports whether it differs from the previous
        /// one. A handle with no entry counts as status 0, so a first report of the status whose
        /// value is 0 returns false.
        /// </summary>
        static bool NewStatus(int fnode, NodeStatus s, Hashtable status_map)
        {
            int old_status = 0;
            if (status_map.ContainsKey(fnode))
                old_status = (int)((NodeStatus)status_map[fnode]);
            status_map[fnode] = s;
            return old_status != (int)s;
        }

        /// <summary>
        /// Adds incr to the handle's count, treating a missing entry as 0, and returns the new
        /// count. The count is not clamped. An abort on a handle that never started leaves it at
        /// -1.
        /// </summary>
        static int IncrementComputeCount(int fnode, int incr, Hashtable status_map)
        {
            int compute_count = 0;
            if (status_map.ContainsKey(fnode))
                compute_count = (int)status_map[fnode];
            int new_count = compute_count+incr;
            status_map[fnode] = new_count;
            return new_count;
        }

		//  
        // Implement IMCEngine
        //

        public override object InitializeLifetimeService () { return null; }
        
        /// <summary>
        /// Returns at once. DoInitialize runs on a background thread, so it does not keep the
        /// process alive. Until calls stop being deferred, mutators queue their work and readers
        /// block on m_initialized when it is non-null.
        /// </summary>
        public virtual void Initialize(string appData)
        {
            Thread thd = new Thread(DoInitialize);
            thd.Name = "EngineInitializerThread";
            thd.IsBackground = true;
            thd.Start(appData);
        }

        // Core of the engine -------------------------------------------------

        public virtual int AddAfter(int h, string expr, int priority, int pad /*padding for IEngineUnstable compat*/ )
        {
            // The field is copied once into a local. Every queued mutator below follows the
            // pattern shown here.
            SafeMutex m = m_deferred_tasks_mutex;
            // The handle is allocated before the run-or-defer choice, so the caller gets the same
            // handle either way. Later calls that use it queue behind this one, so they run in the
            // right order.
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddAfter(h, expr, priority, hnew);
            } else {
                m.WaitOne();
                // A second check, made while holding the mutex. If deferral ended between the
                // first read and acquiring the lock, the call runs directly instead of being
                // queued where nothing may drain it.
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddAfter(h, expr, priority, hnew);
                } else {
                    // The queued Task captures the arguments together with the already allocated
                    // handle, so replaying it adds the node under the handle the caller already
                    // holds.
                    Task t = new Task4<int, string, int, int>(DoAddAfter, h, expr, priority, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        /// <summary>
        /// The actual forwarding step, with the new handle passed last. It is public so a deferred
        /// Task can call it.
        /// </summary>
        public void DoAddAfter(int h, string expr, int priority, int hnew)  {
            m_addafter.Invoke4(h, expr, priority, hnew);
        }
        
        public virtual int AddAfterAndSet ( int h, string expr, int priority, int pad /*padding for IEngineUnstable compat*/, string valuespec )
        {
            // Same run-or-defer pattern as AddAfter. The valuespec travels in the queued Task and
            // is passed on together with the node.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddAfterAndSet(h, expr, priority, valuespec, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddAfterAndSet(h, expr, priority, valuespec, hnew);
                } else {
                    Task t = new Task5<int,string,int,string,int>(DoAddAfterAndSet, h, expr, priority, valuespec, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddAfterAndSet(int h, string expr, int priority, string valuespec, int hnew) {
            m_addafter_and_set.Invoke5(h, expr, priority, valuespec, hnew);
        }
        
        public virtual int AddBefore ( int h, string expr, int priority, int pad /*padding for IEngineUnstable compat*/ )
        {
            // Same as AddAfter, but forwards to the add-before hook. The pad argument is not
            // passed on.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddBefore(h, expr, priority, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddBefore(h, expr, priority, hnew);
                } else {
                    Task t = new Task4<int, string, int, int>(DoAddBefore, h, expr, priority, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddBefore(int h, string expr, int priority, int hnew)  {
            m_addbefore.Invoke4(h, expr, priority, hnew);
        }

        public virtual int AddBeforeAndSet ( int h, string expr, int priority, int pad /*padding for IEngineUnstable compat*/, string valuespec )
        {
            // The before-side twin of AddAfterAndSet. The handle is allocated up front and
            // returned even when the work is only queued.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddBeforeAndSet(h, expr, priority, valuespec, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddBeforeAndSet(h, expr, priority, valuespec, hnew);
                } else {
                    Task t = new Task5<int, string, int, string, int>(DoAddBeforeAndSet, h, expr, priority, valuespec, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddBeforeAndSet(int h, string expr, int priority, string valuespec, int hnew) {
            m_addbefore_and_set.Invoke5(h, expr, priority, valuespec, hnew);
        }

        /// <summary>
        /// No handle is allocated here because the call only reorders existing nodes h1 and h2. In
        /// every branch, h1 and h2 are passed on in the order the caller gave them.
        /// </summary>
        public virtual void MoveAfter ( int h1, int h2, int pad /*padding for IEngineUnstable compat*/ )
        {
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoMoveAfter(h1, h2);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoMoveAfter(h1, h2);
                } else {
                    Task t = new Task2<int, int>(DoMoveAfter, h1, h2);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoMoveAfter(int h1, int h2) {
            m_moveafter.Invoke2(h1, h2);
        }
        
        public virtual void MoveBefore(int h1, int h2, int pad /*padding for IEngineUnstable compat*/ )
        {
            // Mirror of MoveAfter, using the move-before hook.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoMoveBefore(h1, h2);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoMoveBefore(h1, h2);
                } else {
                    Task t = new Task2<int, int>(DoMoveBefore, h1, h2);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoMoveBefore(int h1, int h2) {
            m_movebefore.Invoke2(h1, h2);
        }

        public virtual  void Remove( int h, int pad /*padding for IEngineUnstable compat*/ )
        {
            // Queued like the adds, so a Remove issued during deferral runs after any earlier
            // queued call on the same handle.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoRemove(h);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoRemove(h);
                } else {
                    Task t = new Task1<int>(DoRemove, h);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoRemove(int h) {
            m_remove.Invoke1(h);
        }

        public virtual void Update ( int h, string expr, int priority, int pad /*padding for IEngineUnstable compat*/ )
        {
            // Forwards a new expression and priority for an existing handle. The pad argument is
            // dropped.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoUpdate(h, expr, priority);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoUpdate(h, expr, priority);
                } else {
                    Task t = new Task3<int, string, int>(DoUpdate, h, expr, priority); 
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoUpdate(int h, string expr, int priority) {
            m_update.Invoke3(h, expr, priority);
        }

        public virtual void SetPriority(int h, int priority)
        {
            // Priority changes are queued in order with the node operations around them.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoSetPriority(h, priority);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoSetPriority(h, priority);
                } else {
                    Task t = new Task2<int, int>(DoSetPriority, h, priority);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoSetPriority(int h, int priority) {
            m_set_priority.Invoke2(h, priority);
        }

        public virtual void SetAutoCalc(bool b)
        {
            // Queued like every other mutator. GetAutoCalc, however, reads Depman and does not
            // look at this queue, so a read taken while deferring may not yet show a queued
            // change.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoSetAutoCalc(b);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoSetAutoCalc(b);
                } else {
                    Task t = new Task1<bool>(DoSetAutoCalc,b);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoSetAutoCalc(bool b) {
            m_set_auto_calc.Invoke1(b);
        }

        public virtual bool GetAutoCalc()
        {
            // Readers wait on the initialization event when it is non-null, then ask Depman
            // directly rather than going through a Lisp hook.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();

            bool bResult = m_depman.GetAutoCalc();
            return bResult;
        }
        
        public virtual void SetSynchronousCallbacks(bool b) {
            // Same run-or-defer pattern as the other mutators, forwarding to the
            // synchronous-callbacks hook.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoSetSynchronousCallbacks(b);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoSetSynchronousCallbacks(b);
                } else {
                    Task t = new Task1<bool>(DoSetSynchronousCallbacks,b);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoSetSynchronousCallbacks(bool b) {
            m_set_synchronous_callbacks.Invoke1(b);
        }

        public virtual int GetMessageQueueSize()
        {
            // Reads the queue size from Depman once the initialization event, if present, has been
            // signalled.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();

            int n = m_depman.GetMessageQueueSize();
            return n;
        }

        public virtual IDictionary GetValueSync(int h, int pad /*padding for IEngineUnstable compat*/ )
        {
            // Blocks until initialized, then fetches the value and passes it through FilterDict,
            // so the caller sees only the %-prefixed keys.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            IDictionary d = m_get_value_sync.Invoke1(h) as IDictionary;
            return FilterDict(d);
        }

        /// <summary>
        /// While calls are deferred, this returns m_pending_region_value without filtering it and
        /// without calling into Lisp. Otherwise it returns the filtered async result.
        /// </summary>
        public virtual IDictionary GetValueAsync(int h, int pad /*padding for IEngineUnstable compat*/ )
        {
            // can't do anything asynchronous while disabled
            return (m_deferred_tasks_mutex==null)? DoGetValueAsync(h): m_pending_region_value;
        }

        /// <summary>
        /// The direct path, used once deferral has ended. It returns the filtered value.
        /// </summary>
        public IDictionary DoGetValueAsync(int h) {
            IDictionary d = m_get_value_async.Invoke1(h) as IDictionary;
            return FilterDict(d);
        }

        public virtual IDictionary GetValueAt(int h, string name)
        {
            // Blocks until initialized, then looks up the value of name at node h through the
            // get-value-at hook.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            IDictionary d = m_get_value_at.Invoke2(h, name) as IDictionary;
            return FilterDict(d);
        }

        /// <summary>
        /// Same choice as GetValueAsync: the pending placeholder while deferring, otherwise the
        /// filtered live lookup.
        /// </summary>
        public virtual IDictionary GetValueAtAsync(int h, string name)
        {
            // can't do anything asynchronous while disabled
            return (m_deferred_tasks_mutex==null)? DoGetValueAtAsync(h,name): m_pending_region_value;
        }

        public IDictionary DoGetValueAtAsync(int h, string name) {
            IDictionary d = m_get_value_at_async.Invoke2(h, name) as IDictionary;
            return FilterDict(d);
        }

        public virtual IDictionary GetValueAfter(int h, string name)
        {
            // Blocking lookup of name after node h, filtered the same way as GetValueAt.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            IDictionary d = m_get_value_after.Invoke2(h, name) as IDictionary;
            return FilterDict(d);
        }

        /// <summary>
        /// While deferring, returns the pending placeholder instead of calling the hook.
        /// </summary>
        public virtual IDictionary  GetValueAfterAsync(int h, string name)
        {
            // can't do anything asynchronous while disabled
            return (m_deferred_tasks_mutex==null)? DoGetValueAfterAsync(h,name): m_pending_region_value;
        }

        public IDictionary DoGetValueAfterAsync(int h, string name) {
            IDictionary d = m_get_value_after_async.Invoke2(h, name) as IDictionary;
            return FilterDict(d);
        }

        public virtual IDictionary GetValueBefore(int h, string name)
        {
            // Blocking lookup of name before node h, filtered like the other value getters.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            IDictionary d = m_get_value_before.Invoke2(h, name) as IDictionary;
            return FilterDict(d);
        }
        
        /// <summary>
        /// While deferring, returns the pending placeholder instead of calling the hook.
        /// </summary>
        public virtual IDictionary GetValueBeforeAsync(int h, string name)
        {
            // can't do anything asynchronous while disabled
            return (m_deferred_tasks_mutex==null)? DoGetValueBeforeAsync(h,name): m_pending_region_value;
        }

        public IDictionary DoGetValueBeforeAsync(int h, string name) {
            IDictionary d = m_get_value_before_async.Invoke2(h, name) as IDictionary;
            return FilterDict(d);
        }

        /// <summary>
        /// Takes no handle, only a name, and returns the filtered result of the get-last-available
        /// hook.
        /// </summary>
        public virtual IDictionary GetLastAvailable(string name) {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            IDictionary d = m_get_last_available.Invoke1(name) as IDictionary;
            return FilterDict(d);
        }

        /// <summary>
        /// Unlike the other async getters, this one does not return the pending placeholder during
        /// deferral. It waits on the initialization event and then calls the hook.
        /// </summary>
        public virtual IDictionary GetLastAvailableAsync(string name) {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            IDictionary d = m_get_last_available_async.Invoke1(name) as IDictionary;
            return FilterDict(d);
        }

        // Degenerate forms of Add -------------------------------------------------

        public virtual void SetValue(int h, string valuespec)
        {
            // Setting a value on an existing handle is queued like an add.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoSetValue(h, valuespec);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoSetValue(h, valuespec);
                } else {
                    Task t = new Task2<int, string>(DoSetValue, h, valuespec);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoSetValue(int h, string valuespec) {
            m_set_value.Invoke2(h, valuespec);
        }

        public virtual void TreatAsReady(int h) {
            // Queued in order with the operations on h that came before it.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoTreatAsReady(h);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoTreatAsReady(h);
                } else {
                    Task t = new Task1<int>(DoTreatAsReady, h);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoTreatAsReady(int h) {
            m_treat_as_ready.Invoke1(h);
        }

        public virtual void ProtectRegionValue(int h) {
            // Same run-or-defer pattern. The protection request for h is queued or forwarded at
            // once.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoProtectRegionValue(h);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoProtectRegionValue(h);
                } else {
                    Task t = new Task1<int>(DoProtectRegionValue, h);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoProtectRegionValue(int h) {
            m_protect_region_value.Invoke1(h);
        }

        public virtual int AddRegionAfter(int h, int pad /*padding for IEngineUnstable compat*/)
        {
            // Creates a region node after h under a freshly allocated handle, which is returned
            // even when the work is only queued.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddRegionAfter(h, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddRegionAfter(h, hnew);
                } else {
                    Task t = new Task2<int, int>(DoAddRegionAfter, h, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddRegionAfter(int h, int hnew) {
            m_add_region_after.Invoke2(h, hnew);
        }

        public virtual int AddRegionBefore(int h, int pad /*padding for IEngineUnstable compat*/)
        {
            // Before-side twin of AddRegionAfter.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddRegionBefore(h, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddRegionBefore(h, hnew);
                } else {
                    Task t = new Task2<int, int>(DoAddRegionBefore, h, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddRegionBefore(int h, int hnew) {
            m_add_region_before.Invoke2(h, hnew);
        }
        
public virtual int AddChild(int h, string expr, int priority, int pad /*padding for IEngineUnstable compat*/)
        {
            // Adds a child under h. As with the other adds, the new handle is fixed before the
            // run-or-defer decision.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddChild(h, expr, priority, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddChild(h, expr, priority, hnew);
                } else {
                    Task t = new Task4<int, string, int, int>(DoAddChild, h, expr, priority, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddChild(int h, string expr, int priority, int hnew) {
            m_add_child.Invoke4(h, expr, priority, hnew);
        }

        public virtual int AddChildAndSet(int h, string expr, int priority, int pad /*padding for IEngineUnstable compat*/, string valuespec)
        {
            // Child add with an initial value spec. The valuespec precedes hnew in the Do method's
            // argument order.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddChildAndSet(h, expr, priority, valuespec, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddChildAndSet(h, expr, priority, valuespec, hnew);
                } else {
                    Task t = new Task5<int, string, int, string, int>(DoAddChildAndSet, h, expr, priority, valuespec, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddChildAndSet(int h, string expr, int priority, string valuespec, int hnew) {
            m_add_child_and_set.Invoke5(h, expr, priority, valuespec, hnew);
        }

        public virtual void Adopt(int parent, int child, int pad /*padding for IEngineUnstable compat*/)
        {
            // Reparents an existing child. No new handle is allocated.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoAdopt(parent, child);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAdopt(parent, child);
                } else {
                    Task t = new Task2<int, int>(DoAdopt, parent, child);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoAdopt(int parent, int child) {
            m_adopt.Invoke2(parent, child);
        }

        public virtual void Replace(int h, string expr, int priority, int pad /*padding for IEngineUnstable compat*/)
        {
            // Replaces the expression of existing node h and keeps its handle. The pad argument is
            // dropped.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoReplace(h, expr, priority);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoReplace(h, expr, priority);
                } else {
                    Task t = new Task3<int, string, int>(DoReplace, h, expr, priority);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoReplace(int h, string expr, int priority) {
            m_replace.Invoke3(h, expr, priority);
        }

        public virtual int AddAggregateAfter(int h, string parent, ICollection children, int priority, int pad /*padding for IEngineUnstable compat*/)
        {
            // Aggregate adds pass the parent name and the children collection through to Lisp. The
            // node as a whole gets one new handle.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddAggregateAfter(h, parent, children, priority, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddAggregateAfter(h, parent, children, priority, hnew);
                } else {
                    Task t = new Task5<int, string, ICollection, int, int>(DoAddAggregateAfter, h, parent, children, priority, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddAggregateAfter(int h, string parent, ICollection children, int priority, int hnew) {
            m_add_aggregate_after.Invoke5(h, parent, children, priority, hnew);
        }

        public virtual int AddAggregateAfterAndSet(int h, string parent, ICollection children, int priority, int pad /*padding for IEngineUnstable compat*/, string valuespec)
        {
            // Six-argument variant. Task6 carries valuespec and the new handle.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddAggregateAfterAndSet(h, parent, children, priority, valuespec, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddAggregateAfterAndSet(h, parent, children, priority, valuespec, hnew);
                } else {
                    Task t = new Task6<int, string, ICollection, int, string, int>(DoAddAggregateAfterAndSet, h, parent, children, priority, valuespec, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddAggregateAfterAndSet(int h, string parent, ICollection children, int priority, string valuespec, int hnew) {
            m_add_aggregate_after_and_set.Invoke6(h, parent, children, priority, valuespec, hnew);
        }

        public virtual int AddAggregateBefore(int h, string parent, ICollection children, int priority, int pad /*padding for IEngineUnstable compat*/)
        {
            // Before-side twin of AddAggregateAfter.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddAggregateBefore(h, parent, children, priority, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddAggregateBefore(h, parent, children, priority, hnew);
                } else {
                    Task t = new Task5<int, string, ICollection, int, int>(DoAddAggregateBefore, h, parent, children, priority, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddAggregateBefore(int h, string parent, ICollection children, int priority, int hnew) {
            m_add_aggregate_before.Invoke5(h, parent, children, priority, hnew);
        }

        public virtual int AddAggregateBeforeAndSet(int h, string parent, ICollection children, int priority, int pad /*padding for IEngineUnstable compat*/, string valuespec)
        {
            // Before-side twin of AddAggregateAfterAndSet.
            SafeMutex m = m_deferred_tasks_mutex;
            int hnew = m_handle_factory.NewHandle();
            if(m==null) {
                DoAddAggregateBeforeAndSet(h, parent, children, priority, valuespec, hnew);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddAggregateBeforeAndSet(h, parent, children, priority, valuespec, hnew);
                } else {
                    Task t = new Task6<int, string, ICollection, int, string, int>(DoAddAggregateBeforeAndSet, h, parent, children, priority, valuespec, hnew);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
            return hnew;
        }

        public void DoAddAggregateBeforeAndSet(int h, string parent, ICollection children, int priority, string valuespec, int hnew) {
            m_add_aggregate_before_and_set.Invoke6(h, parent, children, priority, valuespec, hnew);
        }
        
        public virtual IList Children(int h)
        {
            // Waits for initialization. The result is cast to IList, so a non-list reply comes
            // back as null.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            return m_children.Invoke1(h) as IList;
        }

        public virtual IList GetTopNodes() {
            // Returns the top-level nodes as an IList, or null when the hook's result is not a
            // list.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            return m_get_top_nodes.Invoke0() as IList;
        }
        
        public virtual void PermitEventCallbacks(int h, bool bPermitted)
        {
            // Enabling or disabling callbacks for h is ordered with the other queued calls.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoPermitEventCallbacks(h,bPermitted);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoPermitEventCallbacks(h,bPermitted);
                } else {
                    Task t = new Task2<int,bool>(DoPermitEventCallbacks, h, bPermitted);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoPermitEventCallbacks(int h, bool bPermitted) {
            m_permit_event_callbacks.Invoke2(h, bPermitted);
        }
        
        public virtual void StartWorkers ( )
        {
            // Task0 wraps a call with no arguments, so starting the workers queues like any other
            // mutator.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoStartWorkers();
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoStartWorkers();
                } else {
                    Task t = new Task0(DoStartWorkers);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoStartWorkers() {
            m_start_workers.Invoke0();
        }
        
        public virtual void StopWorkers ( )
        {
            // Stopping the workers queues in order. A Stop queued after a Start replays after it.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoStopWorkers();
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoStopWorkers();
                } else {
                    Task t = new Task0(DoStopWorkers);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoStopWorkers() {
            m_stop_workers.Invoke0();
        }
        
        public virtual void SetNumThreads ( int n )
        {
            // The thread count is set through the Lisp hook, but GetNumThreads reads it back from
            // Depman.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoSetNumThreads(n);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoSetNumThreads(n);
                } else {
                    Task t = new Task1<int>(DoSetNumThreads, n);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoSetNumThreads(int n) {
            m_set_num_threads.Invoke1(n);
        }
        
        /// <summary>
        /// Blocks on the initialization event, then asks Depman.
        /// </summary>
        public virtual int GetNumThreads() {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            int n = m_depman.GetNumThreads();
            return n;
        }

        public virtual string GetVersion()
        {
            // Waits for initialization and then returns a fixed string. No hook is involved.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            return "4.0.0.54";
        }

        public virtual void WaitUpToDate ( )
        {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            // Passes -1 as the timeout. WaitUpToDateWithTimeout is the same call with a
            // caller-chosen value.
            m_wait_up_to_date.Invoke1(-1);
        }

        public virtual void WaitUpToDateWithTimeout(int timeout)
        {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            m_wait_up_to_date.Invoke1(timeout);
        }

        // Callbacks ---------------------------------------------------------------

        public virtual void AddNodeCallback(NodeCallback c)
        {
            // Node callbacks added during deferral are queued, so they are attached in the order
            // the calls were made.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoAddNodeCallback(c);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddNodeCallback(c);
                } else {
                    Task t = new Task1<NodeCallback>(DoAddNodeCallback, c);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Combines c into the existing multicast delegate, or takes c directly when there is none
        /// yet. Adding the same delegate twice makes it fire twice.
        /// </summary>
        public void DoAddNodeCallback(NodeCallback c) {
            NodeCallback node_callback = m_node_callback;
            if(node_callback!=null) {
                m_node_callback = node_callback + c;
            } else {
                m_node_callback = c;
            }
            // The combined delegate is republished after each addition. Otherwise Lisp would keep
            // calling the delegate it was given earlier.
            m_interpreter.set_special("front12.*notify*", m_node_callback);
        }

		/// <summary>
		/// Forwards one node status to c for a client handle, dropping redundant events.
		/// start_computing and abort_computing are reference counted in client_count, so only the
		/// first start and the last matching abort are passed on. Other statuses go through only
		/// when forced, or when primary and either attributes_changed or status_changed, and even
		/// then only if the status differs from the last one stored in client_status.
		/// </summary>
		public static void CallNodeCallback(NodeCallback c, int client_handle, NodeStatus s, Hashtable client_status, Hashtable client_count, bool bPrimary, bool bForce)
        {
            if (c != null)
            {
                if (s == NodeStatus.start_computing)
                {
                    // Only the transition from 0 to 1 calls back. Two nested starts on one handle
                    // give counts 1 and 2, so c sees a single start_computing.
                    if (1 == IncrementComputeCount(client_handle, 1, client_count))
                    {
						c(client_handle, NodeStatus.start_computing, 0, 0, 0);
                    }
                }
                else if (s == NodeStatus.abort_computing)
                {
                    // Each abort lowers the count. With count 2, one abort leaves 1 and stays
                    // silent, and a second abort reaches 0 and calls back.
                    int new_comp_count = IncrementComputeCount(client_handle, -1, client_count);
                    if (0 == new_comp_count)
                    {
						c(client_handle, NodeStatus.abort_computing, 0, 0, 0);
                    }
                    else if (bForce)
                    {
                        // A forced abort clears whatever count is left. From count 2, the abort
                        // lowers it to 1, this line subtracts 1 more to reach 0, and c is called
                        // because 1 > 0. From -1, no callback is made.
                        IncrementComputeCount(client_handle, -new_comp_count, client_count);
                        if (new_comp_count > 0)
                        {
							c(client_handle, NodeStatus.abort_computing, 0, 0, 0);
                        }
                    }
                }
                else if (bForce || (bPrimary && (s == NodeStatus.attributes_changed || s == NodeStatus.status_changed)))
                {
                    // Even a forced status is passed on only if it differs from the last status
                    // recorded for this handle.
                    if (NewStatus(client_handle, s, client_status))
                    {
						c(client_handle, s, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Subscribing and unsubscribing go through AddBusyCallback and RemoveBusyCallback, so
        /// event handlers are subject to the same deferral as direct calls.
        /// </summary>
        public virtual event BooleanCallback OnBusy
        {
            add {
                AddBusyCallback(value);
            }
            remove {
                RemoveBusyCallback(value);
            }
        }
        public virtual void raise_OnBusy(bool a) { return; }
        public virtual bool IsBusy
        {
            get {
                // While calls are deferred, this reports false without consulting Depman.
                SafeMutex m = m_deferred_tasks_mutex;
                if(m!=null) {
                    m.WaitOne();
                    try {
                        // The early return happens inside try, so the finally block still releases
                        // the mutex.
                        if(m_deferred_tasks_mutex!=null)
                            return false;
                    } finally {
                        m.ReleaseMutex();
                    }
                }
                bool bResult = m_depman.IsBusy;
                return bResult;
            }
        }

        public virtual event BooleanCallback OnUpToDate
        {
            add {
                AddUpToDateCallback(value);
            }
            remove {
                RemoveUpToDateCallback(value);
            }
        }

        public virtual void raise_OnUpToDate(bool a) { return; }
        /// <summary>
        /// Same guard as IsBusy. During deferral the engine reports that it is not up to date.
        /// </summary>
        public virtual bool IsUpToDate
        {
            get {
                SafeMutex m = m_deferred_tasks_mutex;
                if(m!=null) {
                    m.WaitOne();
                    try {
                        if(m_deferred_tasks_mutex!=null)
                            return false;
                    } finally {
                        m.ReleaseMutex();
                    }
                }
                bool bResult = m_depman.IsUpToDate;
                return bResult;
            }
        }
        
        public virtual void AddBusyCallback(BooleanCallback b)
        {
            // Busy callbacks are stored in Depman, but adding one is still queued in order during
            // deferral.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoAddBusyCallback(b);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddBusyCallback(b);
                } else {
                    Task t = new Task1<BooleanCallback>(DoAddBusyCallback, b);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoAddBusyCallback(BooleanCallback b) {
            m_depman.AddBusyCallback(b);
        }

        public virtual void RemoveBusyCallback(BooleanCallback b)
        {
            // Removal is queued too, so a remove issued right after an add during deferral replays
            // after that add.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoRemoveBusyCallback(b);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoRemoveBusyCallback(b);
                } else {
                    Task t = new Task1<BooleanCallback>(DoRemoveBusyCallback, b);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoRemoveBusyCallback(BooleanCallback b) {
            m_depman.RemoveBusyCallback(b);
        }

        public virtual void AddUpToDateCallback(BooleanCallback b)
        {
            // Same run-or-defer pattern as AddBusyCallback, for up-to-date callbacks.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoAddUpToDateCallback(b);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddUpToDateCallback(b);
                } else {
                    Task t = new Task1<BooleanCallback>(DoAddUpToDateCallback, b);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoAddUpToDateCallback(BooleanCallback b) {
            m_depman.AddUpToDateCallback(b);
        }
        
        public virtual void RemoveUpToDateCallback(BooleanCallback b)
        {
            // Queued removal of an up-to-date callback, kept in order with earlier adds.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoRemoveUpToDateCallback(b);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoRemoveUpToDateCallback(b);
                } else {
                    Task t = new Task1<BooleanCallback>(DoRemoveUpToDateCallback, b);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoRemoveUpToDateCallback(BooleanCallback b) {
            m_depman.RemoveUpToDateCallback(b);
        }

        // Miscellaneous -----------------------------------------------------------

        public virtual void SetOption(string option, object v)
        {
            // Because this may only be queued, any exception that DoSetOption throws on replay
            // does not reach this caller.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoSetOption(option, v);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoSetOption(option, v);
                } else {
                    Task t = new Task2<string, object>(DoSetOption, option, v);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoSetOption(string option, object v) {
            // This one option is handled in .NET and never reaches Lisp. FilterDict reads it to
            // cap symbolic result sizes.
            if(option.Equals("symbolic_result_maximum_size")) {
                // Convert.ToInt32 accepts strings and other numeric types, so "500" and 500L both
                // set a limit of 500.
                int i = Convert.ToInt32(v);
                if(i!=0) {
                    m_symbolic_result_maximum_size = i;
                } else {
                    // Zero is rejected. A negative value is stored, and FilterDict treats any
                    // value at or below 0 as no limit.
                    throw new ArgumentException();
                }
                return;
            }
            m_set_option.Invoke2(option, v);
        }
        
        public virtual void SetOptions(object[] o)
        {
            // The whole array is queued as one Task and passed to Lisp as a single argument. The
            // symbolic limit special case in DoSetOption is not applied here.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoSetOptions(o);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoSetOptions(o);
                } else {
                    Task t = new Task1<object[]>(DoSetOptions, o);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoSetOptions(object[] o) {
            m_set_options.Invoke1(o);
        }

        public virtual object GetOption(string option)
        {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            
            // Answers the symbolic limit from the field, so it matches what DoSetOption stored,
            // even though Lisp never saw that option.
            if(option.Equals("symbolic_result_maximum_size")) {
                return m_symbolic_result_maximum_size;
            }

            object r = m_get_option.Invoke1(option);
            return r;
        }

        public virtual void RequestEcho ( int h, int n )
        {
            // Queued like the other mutators, with h and n kept together in one Task.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoRequestEcho(h, n);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoRequestEcho(h, n);
                } else {
                    Task t = new Task2<int, int>(DoRequestEcho, h, n);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoRequestEcho(int h, int n) {
            m_request_echo.Invoke2(h, n);
        }

        public virtual void LoadMplFileRec ( string path )
        {
            // Loading a file is deferred like any other mutation, so files requested early load in
            // request order once the queue is replayed.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoLoadMplFileRec(path);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoLoadMplFileRec(path);
                } else {
                    Task t = new Task1<string>(DoLoadMplFileRec, path);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoLoadMplFileRec(string path) {
            m_load_mpl_file_rec.Invoke1(path);
        }
        
        public virtual string GetMplModuleName(string path) {
            // Read-only lookups from here down block on the initialization event and return the
            // hook's result cast to the expected type. A result of another type comes back as
            // null.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            return m_get_mpl_module_name.Invoke1(path) as string;
        }

        public virtual IList GetDefined(int h) {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            return m_get_defined.Invoke1(h) as IList;
        }

        public virtual IList GetDependencies(int h) {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            return m_get_dependencies.Invoke1(h) as IList;
        }

        /// <summary>
        /// The name comes before the handle here, matching the hook's argument order.
        /// </summary>
        public virtual IList GetDependents(string name, int h) {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            return m_get_dependents.Invoke2(name, h) as IList;
        }

        //
        // Implement IEnginePriv
        //
        
        public virtual IDictionary PeekValue(int h, int pad /*padding for IEngineUnstable compat*/, bool bQuoteForXaml) {
            // Returns the raw dictionary unless bQuoteForXaml is set. Only then does it go through
            // FilterDict, with its key reduction and message mangling.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            IDictionary d = m_peek_value.Invoke1(h) as IDictionary;
            if (d!=null && bQuoteForXaml) {
                    d = FilterDict(d);
            }

            return d;

        }

        public virtual IDictionary PeekValue(int h, int pad /*padding for IEngineUnstable compat*/) {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            // Delegates with filtering off, so callers of this overload get the unfiltered
            // dictionary.
            return PeekValue(h, 0, false);
        }
        
        public virtual void RecalculateAll() {
            SafeEvent m = m_initialized;
            // Runs directly after waiting on the initialization event. It is not queued, unlike
            // the mutators.
            if(m!=null) m.WaitOne();
            m_recalculate_all.Invoke0();
        }

        // Implement IBuiltin
        public virtual object GetVariable(string name) {
			SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            // Blocks on the initialization event and returns whatever the get-variable hook
            // yields, with no cast.
            object o = m_get_variable.Invoke1(name);
            return o;
        }

        public virtual void SetVariable(string name, object value) {
            // Setting a builtin variable is queued in order with other mutations.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoSetVariable(name, value);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoSetVariable(name, value);
                } else {
                    Task t = new Task2<string, object>(DoSetVariable, name, value);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoSetVariable(string name, object value) {
            m_set_variable.Invoke2(name, value);
        }

        public virtual void UnsetVariable(string name) {
            // Same run-or-defer pattern as SetVariable, with only the name carried in the Task.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoUnsetVariable(name);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoUnsetVariable(name);
                } else {
                    Task t = new Task1<string>(DoUnsetVariable, name);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        public void DoUnsetVariable(string name) {
            m_unset_variable.Invoke1(name);
        }

        public virtual IList GetBuiltins( ) {
            // Blocks on the initialization event and returns the builtin list as an IList.
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();
            return m_get_builtins.Invoke0() as IList;
        }

        /// <summary>
        /// A static lookup that does not wait for initialization and makes no use of this instance.
        /// </summary>
        public virtual IList GetBuiltinCategories(string name) {
            return MCCore12.BuiltinCategories(name);
        }

        // Callbacks ---------------------------------------------------------------

        public virtual void AddNotify(int hwnd) {
            // Registers a window handle for notifications. It is queued during deferral so it
            // stays in order with StartNotify.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoAddNotify(hwnd);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoAddNotify(hwnd);
                } else {
                    Task t = new Task1<int>(DoAddNotify, hwnd);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Does nothing until DoStartNotify has created m_callbacks. Calling AddNotify before
        /// StartNotify therefore drops the handle.
        /// </summary>
        public void DoAddNotify(int hwnd) {
            MCEngCallbacks m = m_callbacks;
            if (m != null) m.Add(hwnd);
        }

        /// <summary>
        /// Same run-or-defer pattern as AddNotify.
        /// </summary>
        public virtual void RemoveNotify(int hwnd) {
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoRemoveNotify(hwnd);
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoRemoveNotify(hwnd);
                } else {
                    Task t = new Task1<int>(DoRemoveNotify, hwnd);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Does nothing until DoStartNotify has created m_callbacks.
        /// </summary>
        public void DoRemoveNotify(int hwnd) {
            MCEngCallbacks m = m_callbacks;
            if (m != null)
                m.Remove(hwnd);
        }

        public virtual void StartNotify() {
            // Queued during deferral like the other mutators.
            SafeMutex m = m_deferred_tasks_mutex;
            if(m==null) {
                DoStartNotify();
            } else {
                m.WaitOne();
                if(m_deferred_tasks_mutex==null) {
                    m.ReleaseMutex();
                    DoStartNotify();
                } else {
                    Task t = new Task0(DoStartNotify);
                    m_deferred_tasks.Enqueue(t);
                    m.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Creates the callback object only once. Repeated StartNotify calls leave the existing
        /// registrations alone.
        /// </summary>
        public void DoStartNotify() {
            if (m_callbacks == null) {
                MCEngCallbacks m = new MCEngCallbacks();
                m_callbacks=m;
                // Registration goes through the public methods, so the node and busy callbacks
                // follow the same run-or-defer rule as any external caller.
                AddNodeCallback(m.OnNode);
                AddBusyCallback(m_callbacks.OnBusy);
            }
        }

		// Component support -------------------------------------------------------
        
        public virtual int RegisterComponent(IMathcadComponent component, int handle) {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();

            // Components are stored per engine id, so the same handle number may be registered
            // separately in different engines.
            return ComponentSupport.RegisterComponent(m_engine_id, component, handle);
        }
        public virtual int RegisterComponent(IMathcadComponent component) {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();

            return ComponentSupport.RegisterComponent(m_engine_id, component);
        }
        public virtual IMathcadComponent LookupComponent(int handle) {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();

            // The registry result is cast with `as`, so an entry that is not an IMathcadComponent
            // comes back as null.
            return ComponentSupport.LookupComponent(m_engine_id, handle) as IMathcadComponent;
        }
        public virtual IMathcadComponent UnregisterComponent(int handle) {
            SafeEvent m = m_initialized;
            if(m!=null) m.WaitOne();

            return ComponentSupport.UnregisterComponent(m_engine_id, handle) as IMathcadComponent;
        }

        // IDisposable -------------------------------------------------------
        protected virtual void Dispose(bool b) {
            // Managed cleanup runs only on an explicit Dispose, which passes true.
            if(b) {
                DisposeManaged();
            }
        }
        public void Dispose() {
            Dispose(true);
            // Suppresses finalization once Dispose has done its work.
            System.GC.SuppressFinalize(this);
        }
    }
}
