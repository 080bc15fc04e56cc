/*
 * Acts as the front end to a queue thread that is reached only through messages. Each public call
 * builds a Msg, names the caller's per-thread NQThreadData as sender, and posts it to
 * m_queue_thread's inbox. Calls that need an answer (SetNumThreads, Dequeue and shutdown) then
 * block on the caller's own inbox until a reply arrives. Workers sit in three Hashtables keyed by
 * managed thread id, and a busy worker goes back to available unless it was aborted. Two mediators
 * report busy and up-to-date state, where up to date means no pending nodes and no busy workers.
 */
using System;
using System.Collections;
using System.Security;

namespace depman
{
		internal partial class NodeQueueImp : NodeQueue
	{
		private SharedThreadContext m_thread_context;
		/// <summary>
		/// Receives every posted Msg, and AbortThread names it as the sender of a worker's quit
		/// message.
		/// </summary>
		private NQThreadData m_queue_thread;

		private Hashtable m_available_workers;
		private Hashtable m_busy_workers;
		private Hashtable m_aborted_workers;
		private int m_num_threads;

		private utl_mgd.TaskQueue m_callback_queue;
		private utl_mgd.SafeMutex m_node_order_mutex;
		private bool m_autocalc;
		private UpToDateMediatorImp m_uptodate_mediator;
		private BooleanMediatorImp m_busy_mediator;

		private unsafe std.HeapNative* m_heap;
		private unsafe std.MovingBuffer* m_working_set;
		private unsafe std.PriorityMapNative* m_priority_map;

		private int num_workers_desired;
		private NQThreadData num_workers_listener;

		private unsafe bool is_heap_empty()
		{
			// Counts only m_pending; CheckUptodate pairs this with the busy-worker count.
			return m_pending.Count == 0;
		}

		private void on_uptodate(bool b)
		{
			m_uptodate_mediator.SetValue(b) ;
		}
		private void on_busy(bool b)
		{
			m_busy_mediator.SetValue(b) ;
		}
		private static void AddThreadData
			(Hashtable t, NQThreadData d)
		{
			// Keying by thread id means adding the same thread again replaces its entry instead of
			// duplicating it.
			t[d.Thread.ManagedThreadId] = d;
		}

		private static void RemoveThreadData
			(Hashtable t, NQThreadData d)
		{
			t.Remove(d.Thread.ManagedThreadId);
		}

		/// <summary>
		/// Takes whichever worker the Hashtable enumerates first, so the choice is arbitrary; an
		/// empty table gives null.
		/// </summary>
		private static NQThreadData PopThreadData(Hashtable t)
		{
    		IEnumerator enumerator = t.Values.GetEnumerator();
    		try
    		{
    			if (enumerator.MoveNext())
    			{
    		    NQThreadData d = (NQThreadData) enumerator.Current;
    		    // Removing during enumeration is harmless here because the enumerator is never
    		    // advanced again.
    		    t.Remove(d.Thread.ManagedThreadId);
    		    return d;
    			}
    		}
    		finally 
    		{
    		   IDisposable disposable = enumerator as IDisposable;
               if (disposable != null) disposable.Dispose();
    		}
			return null;
		}

		private void AbortThread(NQThreadData d)
		{
			// Marking the worker aborted first keeps MakeThreadAvailable from returning it to the
			// available table later.
			d.Aborted = true;
			Msg msg;
			msg.Code = MsgCode.MSG_QUIT;
			msg.Data1 = 0;
			msg.Data2 = 0;
			msg.Sender = m_queue_thread;
			d.Inbox.PutMessage(msg);
			int tid = d.Thread.ManagedThreadId;
			m_thread_context.Abort(tid);
			m_aborted_workers[d.Thread.ManagedThreadId] = d;
		}

		private unsafe void CheckUptodate()
		{
			// For example, an empty queue with one busy worker gives false, and it becomes true
			// only once that worker is made available.
			bool uptodate = 
				(is_heap_empty() && 
				m_busy_workers.Count == 0); 
			// Posted only on a change. The mediator applies it later, on the task queue, and drops a
			// true whose generation an enqueue has since overtaken.
			if (uptodate == m_last_uptodate) return;
			m_last_uptodate = uptodate;
			m_uptodate_mediator.SetValue(uptodate, m_generation);
		}

		private void MakeThreadAvailable(NQThreadData d)
		{
			// The worker always leaves the busy table, so an aborted worker ends up in neither
			// busy nor available.
			m_busy_workers.Remove(d.Thread.ManagedThreadId);
			if (!d.Aborted)
			{
				m_available_workers[d.Thread.ManagedThreadId] = d;
			}
		}

		/// <summary>
		/// Sends the same message to each available worker and then to each busy worker; aborted
		/// workers get nothing.
		/// </summary>
		private void BroadCastToWorkers(Msg m)
		{
 
	 		IEnumerator e0 = m_available_workers.Values.GetEnumerator();
 
	 		try
 
	 		{
 
	 			while (e0.MoveNext())
 
	 			{
 
	 				NQThreadData n = (NQThreadData) e0.Current;
					n.Inbox.PutMessage(m);
	 			}
 
	 		}
	
	 		finally 
 
	 		{
 
	 		   IDisposable disposable = e0 as IDisposable;
	           if (disposable != null) disposable.Dispose();
 
	 		}
			IEnumerator e = m_busy_workers.Values.GetEnumerator();

	 		try
 
	 		{
 
	 			while (e.MoveNext())
 
	 			{
 
	 				NQThreadData n = (NQThreadData) e.Current;
					n.Inbox.PutMessage(m);
	 			}
 
	 		}
	
	 		finally 
 
	 		{
 
	 		   IDisposable disposable = e as IDisposable;
	           if (disposable != null) disposable.Dispose();
 
	 		}
		}

		/// <summary>
		/// Packs a boolean callback with its argument so the pair can be queued as a function;
		/// Invoke ignores its arguments and returns null.
		/// </summary>
		private class CallBooleanF: utl_mgd.FunctionBase
		{
			public CallBooleanF(Engine.BooleanCallback cb, bool value)
			{
				m_cb = cb;
				m_value = value;
			}

			public override object Invoke(object[] a)
			{
				m_cb(m_value);
				return null;
			}
			Engine.BooleanCallback m_cb;
			bool m_value;
		}

		static void OnThreadInit(NodeQueueImp queue, NQThreadData td)
		{
			// Every public method reads this value back to name the sender and to find the inbox
			// it waits on, so a thread needs it set before calling them.
			NQThreadDataStorage.s_data.Value = td;
		}

		private void ali()
		{
			// Bringing the worker count to zero and waiting for that reply comes before the quit,
			// so the workers are stopped first.
			StopWorkers();
			NQThreadData d = NQThreadDataStorage.s_data.Value;
			Msg msg;
			msg.Code = MsgCode.MSG_QUIT;
			msg.Data1 = 0;
			msg.Data2 = 0;
			msg.Sender = d;
			m_queue_thread.Inbox.PutMessage(msg);
    		msg = d.Inbox.GetMessage();
			// Nor while a stopped worker still holds a position: the positions are freed next.
			foreach (NQThreadData w in m_aborted_workers.Values) w.Thread.Join();
		}

		public SharedThreadContext GetSharedThreadContext()
		{
			return m_thread_context;
		}

		public virtual void StartWorkers(int n)
		{
			SetNumThreads(n);
		}

		public virtual void StopWorkers()
		{
			SetNumThreads(0);
		}

		public virtual Mcd.RuntimeOptions GetRuntimeOptions()
		{
			return m_thread_context.RuntimeOptions;
		}

		public virtual void SetNumThreads(int n)
		{
			// A negative count throws before anything is posted; zero is how StopWorkers stops
			// every worker.
			if (n < 0) throw new ArgumentOutOfRangeException();
			NQThreadData d = NQThreadDataStorage.s_data.Value;
			Msg msg;
			msg.Code = MsgCode.MSG_SET_NUM_THREADS;
			msg.Data1 = n;
			msg.Data2 = 0;
			msg.Sender = d;
			m_queue_thread.Inbox.PutMessage(msg);
			// The reply only signals completion; its content is not used.
			msg = d.Inbox.GetMessage();
		}

		public virtual int GetNumThreads()
		{
			return m_num_threads;
		}

		public virtual unsafe void Enqueue(Position* p)
		{
			NQThreadData d = NQThreadDataStorage.s_data.Value;
            // Holding the mutex keeps another Enqueue from slipping between this node message and
            // its generation message.
            m_thread_context.ObtainMutex(false);
            try
            {
			    // Prepended positions go out as MSG_PREPEND_SYM and all others as MSG_APPEND_SYM,
			    // carrying the position's order.
			    MsgCode code = PositionNative.IsPrepended((PositionBase*)p)
				    ? MsgCode.MSG_PREPEND_SYM : MsgCode.MSG_APPEND_SYM;
			    Msg msg = new Msg(code, p, PositionNative.GetOrder((PositionBase*)p), d);
			    m_queue_thread.Inbox.PutMessage(msg);
       		    // The up-to-date flag is cleared right away, so a caller checking it straight after
       		    // Enqueue never sees a stale true. The new generation follows the node to the queue
       		    // thread, in enqueue order.
			    Msg m4;
			    m4.Code = MsgCode.MSG_UPDATE_NONLEAF_NODES_SYN;
			    m4.Data1 = 0;
			    m4.Data2 = m_uptodate_mediator.SynchronousUpToDateFalse();
			    m4.Sender = d;
			    m_queue_thread.Inbox.PutMessage(m4);
            }
            finally
            {
                m_thread_context.ReleaseMutex(false);
            }
			// The activation message is posted after the mutex is released, and only while
			// autocalc is on.
			if (m_autocalc)
			{
				Msg m3;
				m3.Code = MsgCode.MSG_NOTIFY_ACTIVE;
				m3.Data1 = 0;
				m3.Data2 = 0;
				m3.Sender = d;
	    		m_queue_thread.Inbox.PutMessage(m3);
			}
		}

		public virtual unsafe void Dequeue(Position* p)
		{
			NQThreadData d = NQThreadDataStorage.s_data.Value;
			Msg msg;
			msg.Code = MsgCode.MSG_REMOVE_SYM;
			msg.Data1 = p;
			msg.Data2 = 0;
			msg.Sender = d;
			// Unlike Enqueue, removal is synchronous: the caller waits for the queue thread's
			// reply.
			m_queue_thread.Inbox.PutMessage(msg);
    		msg = d.Inbox.GetMessage();
		}

		/// <summary>
		/// The target id travels in Data2, and the caller does not wait for any reply.
		/// </summary>
		public virtual void Interrupt(int threadId)
		{
			Msg msg;
			NQThreadData d = NQThreadDataStorage.s_data.Value;
			msg.Code = MsgCode.MSG_INTERRUPT_THREAD;
			msg.Data1 = 0;
			msg.Data2 = threadId;
			msg.Sender = d;
			m_queue_thread.Inbox.PutMessage(msg);
		}

		public virtual void SetAutoCalc(bool b)
		{
			m_thread_context.ObtainMutex(false);
			try
			{
    			// Only a change from off to on posts MSG_NOTIFY_ACTIVE; setting on again, or off,
    			// posts nothing.
    			if (b && !m_autocalc)
    			{
    				Msg msg = new Msg
    					(MsgCode.MSG_NOTIFY_ACTIVE, 0, null);
    	    		m_queue_thread.Inbox.PutMessage(msg);
    			}
    			m_autocalc = b;
			}
			finally
			{
				m_thread_context.ReleaseMutex(false);
			}
		}

		public virtual bool GetAutoCalc()
		{
			m_thread_context.ObtainMutex(false);
			try
			{
				return m_autocalc;
			}
			finally
			{
				m_thread_context.ReleaseMutex(false);
			}
		}

		public virtual BooleanMediator GetUpToDateMediator()
		{
			return m_uptodate_mediator;
		}

		public virtual BooleanMediator GetBusyMediator()
		{
			return m_busy_mediator;
		}

			protected virtual void Dispose(bool a)
		{
			// Shutdown runs only on the explicit Dispose path; a false argument does nothing.
			if (a) ali();
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}


     }
}
