/*
 * Exposes an unmanaged dependency manager through a managed interface in which positions are
 * addressed by integer handles. Most handle-based calls in Depman take the shared thread context's
 * mutex, look the position up with GetPosition, and call Module1 routines on it. When a position's
 * action, scope or priority changes, it is requeued through SafeEnqueue. ConstAction and
 * UndefineAction are fixed Action implementations that return a preset result with no next action.
 * Busy and up-to-date state live in BooleanMediatorImp objects, whose value changes and callback
 * edits are enqueued as tasks on a utl_mgd.TaskQueue and applied when those tasks run.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace depman {

public class ConstAction : Action
{
	/// <summary>
	/// Capacity 1 because the table only ever holds the "%result" key; Invoke returns this same
	/// table on every call, not the bare object.
	/// </summary>
	private Hashtable m_env = new Hashtable(1);

	public ConstAction(object o) {
		m_env["%result"] = o;
	}

	/// <summary>
	/// The environment argument is ignored; the caller's state passes through unchanged and next
	/// stays null.
	/// </summary>
	public virtual ActionResult Invoke(Environment env, object state) {
		ActionResult ar;
		ar.result = m_env;
		ar.next = null;
		ar.state = state;
		return ar;
	}

	/// <summary>
	/// Returning null means callers of GetDefs must handle a null collection for this action.
	/// </summary>
	public virtual ICollection GetDefs() {
	    return null;
	}
	
	/// <summary>
	/// Both flags are false here, which is how this action differs from UndefineAction, whose
	/// IsUndefine is true.
	/// </summary>
	public virtual bool IsUndefine() { return false; }
	public virtual bool IsChildOnly() { return false; }

	protected virtual void Dispose(bool bFinalizing) {
	}

	public void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

/// <summary>
/// Unlike ConstAction, Invoke returns the stored value itself rather than a table holding it, and
/// GetDefs returns the collection exactly as the constructor received it.
/// </summary>
public class UndefineAction : Action {
	
	private ICollection m_vars;
	private object m_value;
	private bool m_child_only;
	
	public UndefineAction(ICollection c, object v, bool b) {
		m_vars = c;
		m_value = v;
		m_child_only = b;
	}

	public virtual ActionResult Invoke(Environment env, object state) {
		ActionResult ar;
		ar.result = m_value;
		ar.next = null;
		ar.state = state;
		return ar;
	}

	public virtual ICollection GetDefs() {
	    return m_vars;
	}
	
	public virtual bool IsUndefine() { return true; }
	
	public virtual bool IsChildOnly() { return m_child_only; }
	
	protected virtual void Dispose(bool bFinalizing) {
	}

	public void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

} // namespace depman

namespace depman {

using System;
using System.Runtime;
using System.Threading;

public partial class Depman: IDepman
{

  /////////// Callbacks to manager thread
  SharedThreadContext m_thread_context;
  /// <summary>
  /// These delegates are passed to Module1.afv for every position built by AddAfter and AddBefore.
  /// </summary>
  PosCallback m_notify;
  PosQueueCallback m_queue_cb;
  InterruptCallback m_interrupt_cb;
  TreatedReadyInvalidCallback m_treated_ready_invalid_cb;
  DepNodeCallback m_node_callback;
  
  /// <summary>
  /// Passes aex and aew of the position plus the status to every delegate combined into
  /// m_node_callback; NodeCallbackF names these arguments client_handle, h and s.
  /// </summary>
  private unsafe void notify(Position* p, Engine.NodeStatus s)
  {
  	m_node_callback(Module1.aex((PositionBase*)p), Module1.aew((PositionBase*)p), s);
  }
  
  /// <summary>
  /// An enqueue request goes through SafeEnqueue, so it takes the mutex and checks aef; a dequeue
  /// request goes straight to m_queue.
  /// </summary>
  private unsafe void queue_cb(Position* p, bool bEnqueue)
  { 
  	if(bEnqueue){
  		SafeEnqueue(p);
  	} else {
  		m_queue.Dequeue(p);
  	}
  }
  
  private void interrupt_cb(int threadId)
  {
  	m_queue.Interrupt(threadId);
  }
  
  /////////// Handles to Managed Class Members
  utl_mgd.SafeMutex m_node_order_mutex;
  utl_mgd.TaskQueue m_message_queue;
  unsafe DepManager* m_dm;
  unsafe NodeArray* m_nodes;
  NodeQueue m_queue;
  unsafe MovingBuffer* m_moving;
  unsafe PositionMap* m_node_to_pos;
  /// <summary>
  /// Highest handle issued so far; each add increments it before use, so handles are never reused,
  /// e.g. 41 becomes 42 and 42 is returned.
  /// </summary>
  int m_max_handle;
 
 /////////////////////////////
  private unsafe void SafeEnqueue(Position* p)
  {
	// The finally releases the mutex on the early return as well as after Enqueue.
	m_thread_context.ObtainMutex(false);
	try{
		// A negative aef result skips the enqueue, e.g. -1 leaves the queue untouched while 0 or
		// more enqueues.
		if(Module1.aef((PositionBase*)p) < 0)
		{
			return ; // position is off the queue
		}
		m_queue.Enqueue(p);
	} finally {
		m_thread_context.ReleaseMutex(false);
	}
  }

  ////////// Private Delegated methods ///////////

  private SharedThreadContext GetSharedThreadContext()
  {
     return m_thread_context;
  }
  
  ////////////////  
  [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
  protected virtual unsafe void Dispose(bool bFinalizing)
  {
    // Both branches call Unload and free the position map; with bFinalizing true, which is what
    // Dispose() passes, the message queue and node queue are disposed too.
    if(!bFinalizing)
    {
       // Shutdown code here, destroy Unmanaged Objects
       Unload();
       if(m_node_to_pos != null )
       {
          Module1.zg((MapBase*)m_node_to_pos);
          Module1.delete(m_node_to_pos);
          // Nulling the pointer makes a second Dispose skip the free.
          m_node_to_pos = null;
       }
    }
    else
    {
       // Cleanup managed objects
       if(m_message_queue != null){
       		m_message_queue.Dispose();
       }
       if(m_queue != null) {
       		m_queue.Dispose();
       }
       Unload();
       if(m_node_to_pos != null )
       {
          Module1.zg((MapBase*)m_node_to_pos);
          Module1.delete(m_node_to_pos);
          m_node_to_pos = null;
       }
    }
  }


  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
  
  ////////////////////
  public virtual void AddNodeCallback(utl_mgd.Function f)
  {
  	// Adapts the Function into a DepNodeCallback that packs the three arguments into an object
  	// array.
  	AddNodeCallback(new NodeCallbackF(f).Invoke);
  }
  
  public virtual void AddNodeCallback(DepNodeCallback c)
  {
  	// Delegate addition builds a multicast chain, so registering the same delegate twice makes
  	// each notify call it twice.
  	DepNodeCallback cb = m_node_callback;
  	if(cb != null)
  	{
  		m_node_callback = cb + c;
  	} else {
  		m_node_callback = c;
  	}
  }
  
  public virtual void AddBusyCallback(utl_mgd.Function f)
  {
  	// The wrapper is created here and not kept, so a Function registered this way cannot later be
  	// passed to RemoveBusyCallback.
  	Engine.BooleanCallback b = new utl_mgd.UnaryVoidWrapper<bool>(f).Invoke;
  	m_queue.GetBusyMediator().AddCallback(b);
  }
  
  public virtual void AddBusyCallback(Engine.BooleanCallback b)
  {
  	// Registration is queued; when it runs, the mediator first calls the new callback once with
  	// the current value.
  	m_queue.GetBusyMediator().AddCallback(b);
  }
  
  public virtual void RemoveBusyCallback(Engine.BooleanCallback b)
  {
  	m_queue.GetBusyMediator().RemoveCallback(b);
  }
  
  public virtual bool IsBusy {
  	[return: MarshalAs(UnmanagedType.U1)]
  	get {
  		return m_queue.GetBusyMediator().Value;
  	}
  }
  
  public virtual void AddUpToDateCallback(utl_mgd.Function f)
  {
  	Engine.BooleanCallback b = new utl_mgd.UnaryVoidWrapper<bool>(f).Invoke;
  	m_queue.GetUpToDateMediator().AddCallback(b);
  }
  
  public virtual void AddUpToDateCallback(Engine.BooleanCallback b)
  {
  	m_queue.GetUpToDateMediator().AddCallback(b);
  }
  
  public virtual void RemoveUpToDateCallback(Engine.BooleanCallback b)
  {
  	m_queue.GetUpToDateMediator().RemoveCallback(b);
  }
  
  public virtual bool IsUpToDate {
  	[return: MarshalAs(UnmanagedType.U1)]
  	get {
  		return m_queue.GetUpToDateMediator().Value;
  	}
  }
     
  public virtual void EnqueueTask(utl_mgd.Function task)
  {
  	m_message_queue.EnqueueTask(task);
  }

  public virtual void WaitTaskQueueEmpty()
  {
  	m_message_queue.WaitEmpty();
  }
  
  ////////////////////////// New interface methods //////
  
  public virtual unsafe int AddAfter(int h,
			Scope s,
			Action a,
			ICollection static_deps,
			int priority,
			int client_handle)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  	    // The handle is taken while the mutex is held, so concurrent adds get distinct handles.
  	    int new_handle = m_max_handle + 1;
  	    m_max_handle = new_handle;
  		Position* p1;
		Position* p2 = (Position*)Module1.@new(128u);
		bool b2 = false;
		// If afv throws, b2 is still false and the finally deletes the raw 128-byte block; after
		// success the block is kept as p1.
		try {
			if (p2 != null) {
				p1 = Module1.afv(p2,m_dm,m_thread_context,m_notify,m_queue_cb,m_interrupt_cb,m_treated_ready_invalid_cb, new_handle, client_handle);
			} else {
				p1 = null;
			}
			b2 = true;
		} finally {
			if(!b2) 
			{
				Module1.delete(p2);
			}
		}
		// Links the new position via aaw relative to position h; AddBefore differs from this
		// method only in calling aax here.
		Module1.aaw((NodeLink*)p1, m_nodes, (NodeLink*)GetPosition(h));
		Module1.aep((PositionBase*)p1, s);
		SetHandle(p1,new_handle);
		// Update obtains the mutex again while this method holds it, then sets priority and action
		// and requeues the position.
		Update(new_handle,a,static_deps,priority);
		return new_handle;
	} finally {
		m_thread_context.ReleaseMutex(false);
	}
  }


  public virtual unsafe int AddBefore(int h,
			Scope s,
			Action a,
			ICollection static_deps,
			int priority,
			int client_handle)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  	    int new_handle = m_max_handle + 1;
  	    m_max_handle = new_handle;
  		Position* p1;
		Position* p2 = (Position*)Module1.@new(128u);
		bool b2 = false;
		try {
			if (p2 != null) {
				p1 = Module1.afv(p2,m_dm,m_thread_context,m_notify,m_queue_cb,m_interrupt_cb,m_treated_ready_invalid_cb, new_handle, client_handle);
			} else {
				p1 = null;
			}
			b2 = true;
		} finally {
			if(!b2) 
			{
				Module1.delete(p2);
			}
		}
		Module1.aax((NodeLink*)p1, m_nodes, (NodeLink*)GetPosition(h));
		Module1.aep((PositionBase*)p1, s);
		SetHandle(p1,new_handle);
		Update(new_handle,a,static_deps,priority);
		return new_handle;
	} finally {
		m_thread_context.ReleaseMutex(false);
	}
  }

   public virtual unsafe void Update(int h, Action a, ICollection static_deps,int priority)
   {
  	m_thread_context.ObtainMutex(false);
  	try {
  		Position* p = GetPosition(h);
  		// Priority goes in through aeh before aee receives the action and static dependencies, and
  		// only then is the position requeued.
  		Module1.aeh((PositionBase*)p,priority);
		Module1.aee((PositionBase*)p,a,static_deps);
		SafeEnqueue(p);
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }

  public virtual unsafe void Lock(int h)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  		Module1.afp((PositionBase*)GetPosition(h));
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }

  public virtual unsafe void SetEnvScope(int h, Scope s)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  		Position* p = GetPosition(h);
  		Module1.aeq((PositionBase*)p,s);
		SafeEnqueue(p);
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }

  public virtual unsafe void SetPriority(int h, int priority)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  		Position* p = GetPosition(h);
  		// Reads the priority and aef before changing anything, so both the priority and the aef
  		// value can be compared afterwards.
  		int old = Module1.aeg((PositionBase*)p);
  		int hind = Module1.aef((PositionBase*)p);
  		if(priority == old) return ; // nothing to do
  		Module1.aeh((PositionBase*)p,priority);
  		// The position is requeued only when the new priority moved aef, e.g. priority 5 to 7 with
  		// aef unchanged returns without enqueueing.
  		if(Module1.aef((PositionBase*)p) == hind ) return; // no queue change necessary
  		SafeEnqueue(p);
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }
  
  public virtual unsafe int GetPriority(int h)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  		return Module1.aeg((PositionBase*)GetPosition(h));
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }

  public virtual unsafe void TreatAsReady(int h)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  		Position* p = GetPosition(h);
  		// The position is dequeued before afa(true); GetAllValues with bSync does the reverse,
  		// calling afa(false) and then enqueueing.
  		m_queue.Dequeue(p);
  		Module1.afa((PositionBase*)p, true);
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }
  
  // This returns back the client handle
  public virtual unsafe int GetClientHandle(int h)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  		return Module1.aex((PositionBase*)GetPosition(h));
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }
  
  public virtual unsafe void SetTimer(int h, NodeTimer timer)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  		Module1.afb((PositionBase*)GetPosition(h), timer);
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }

  public virtual unsafe void SetNotifyComputing(int h, bool b)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  		Module1.afc((PositionBase*)GetPosition(h), b);
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }

  public virtual void SetAutoCalc(bool b)
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  		m_queue.SetAutoCalc(b);
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public virtual bool GetAutoCalc()
  {
  	m_thread_context.ObtainMutex(false);
  	try {
  		return m_queue.GetAutoCalc();
  	} finally {
  		m_thread_context.ReleaseMutex(false);
  	}
  }

  public virtual unsafe IDictionary GetValueAt(int h, string name, bool bSync, ResolveMode mode, IDictionary pending_value)
  {
  		// The mutex is not obtained here, yet the bSync branch releases and then reobtains it,
  		// which presumes the caller already holds it, for instance via ObtainMutex.
  		Position* p = GetPosition(h);
  		if(p == null) return null;
  		Scope scope = Module1.aen((PositionBase*)p);
  		Position* p1;
  		DSym m = new DSym(name);
  		
  		if(scope != null)
  		{
  			// Walks outward from the position's scope through Parent, and the first scope where mz
  			// finds the name wins; a miss in every scope, or afq true on the match, yields null.
  			do {
				p1 = Module1.mz(m_dm, scope.Id, m, p, mode);
				if(p1 != null) break;
				scope = scope.Parent;
			}
			while(scope != null);
			if(p1 == null) return null;
			if(Module1.afq((PositionBase*)p1)) return null;
  		}
  		else return null;
  		
  		if(bSync)
  		{
  			// Enqueues p1 directly, bypassing SafeEnqueue's aef check, then releases the mutex
  			// while aey runs and retakes it in the finally.
  			m_queue.Enqueue(p1);
  			m_thread_context.ReleaseMutex(false);
  			try {
  				Module1.aey((PositionBase*)p1);
  			} finally {
  				m_thread_context.ObtainMutex(false);
  			}
  		}
  		
  		IDictionary values = Module1.aej((PositionBase*)p1);
  		// A null from aej returns the caller's own pending_value instead.
  		if(values != null) return values;
  		return pending_value;
  }

  public virtual unsafe int IsBoundAt(int h, string name)
  {
  		m_thread_context.ObtainMutex(false);
  		try{
			Position* p = GetPosition(h);
			if(p == null) return 0;
			int ok = 0;
			
			Scope scope = Module1.aen((PositionBase*)p);
			DSym m = new DSym(name);
			
			// Returns the first non-zero nb result found walking from inner to outer scopes with
			// AT_OR_BEFORE, and 0 if the position is missing or no scope binds the name.
			while(scope != null)
			{
				ok = Module1.nb(m_dm, scope.Id, m, p, ResolveMode.AT_OR_BEFORE);
				if(ok != 0) return ok;
				scope = scope.Parent;
			}
			
			return 0;
  		} finally {
  			m_thread_context.ReleaseMutex(false);
  		}
  }

  public unsafe virtual IDictionary GetAllValues(int h, bool bSync)
  {
  		// Follows the same unlock/relock pattern as GetValueAt, so the caller is presumed to hold
  		// the mutex on entry.
  		Position* p = GetPosition(h);
  		if(p == null) return null;
  		if(bSync)
  		{
  			Module1.afa((PositionBase*)p, false);
  			m_queue.Enqueue(p);
  			m_thread_context.ReleaseMutex(false);
  			try {
  				Module1.aey((PositionBase*)p);
  			} finally {
  				m_thread_context.ObtainMutex(false);
  			}
  		}
  		return Module1.aej((PositionBase*)p);
  }

  public unsafe virtual IDictionary Ready(int h)
  {
  		m_thread_context.ObtainMutex(false);
  		try {
  			return Module1.aej((PositionBase*)GetPosition(h));
  		} finally {
  			m_thread_context.ReleaseMutex(false);
  		}
  }

  public unsafe virtual IList GetDefined(int h)
  {
  		m_thread_context.ObtainMutex(false);
  		try {
  			return Engine.CollectionUtils.Copy(Module1.aes((PositionBase*)GetPosition(h)));
  		} finally {
  			m_thread_context.ReleaseMutex(false);
  		}
  }
  
  public unsafe virtual int GetDefinition(string name, int h)
  {
  		m_thread_context.ObtainMutex(false);
  		try {
  			Position* p = null, p1 = GetPosition(h);
  			Scope scope = Module1.aen((PositionBase*)p1);
  			DSym m = new DSym(name);
  			// Searches with ResolveMode.BEFORE, so only a definition placed before position h
  			// counts; if both a scope and its parent miss, scope becomes null and 0 is returned.
  			while (true) {
				if (scope == null) return 0;
				p = Module1.mz(m_dm, scope.Id, m, p1, ResolveMode.BEFORE);
				if (p != null) break;
				scope = scope.Parent;
  			}
			if (Module1.afq((PositionBase*)p)) return 0;
			if (p == null) return 0;
			return Module1.aew((PositionBase*)p);
  		} finally {
  			m_thread_context.ReleaseMutex(false);
  		}
  }

  public unsafe virtual IList GetDependencies(int h)
  {
  		m_thread_context.ObtainMutex(false);
  		try {
			Position* p = GetPosition(h);
			// Names that aet reports more than once collapse into one hashtable key, so each
			// dependency appears once, in no guaranteed order.
			unique_string_collection u = new unique_string_collection();
			Module1.aet((PositionBase*)p, u.Add);
			return Engine.CollectionUtils.Copy(u.Get());
  		} finally {
  			m_thread_context.ReleaseMutex(false);
  		}
  }
  
  
  public virtual void StartWorkers(int n)
  {
  	m_queue.StartWorkers(n);
  }

  public virtual void StopWorkers()
  {
  	m_queue.StopWorkers();
  }
  	
  public virtual Mcd.RuntimeOptions GetRuntimeOptions()
  {
  		return m_queue.GetRuntimeOptions();
  }

  public virtual void SetNumThreads(int n)
  {
  	m_queue.SetNumThreads(n);
  }

  public virtual int GetNumThreads()
  {
  	return m_queue.GetNumThreads();
  }
  
  public virtual void WaitUpToDate(int timeout)
  {
  	// The result of the wait is discarded, so a caller cannot tell a timeout from the value
  	// becoming true.
  	m_queue.GetUpToDateMediator().WaitValueTrue(timeout);
  }
  
  public virtual void StopMessages()
  {
  	m_message_queue.Stop();
  }
  
  public virtual int GetMessageQueueSize()
  {
  	return m_message_queue.Count();
  }
  
  public virtual unsafe void DisableDeps()
  {
    // Passes 1 to np without taking the mutex; EnableDeps passes 0 the same way.
    Module1.np(m_dm, 1);
  }

  public virtual unsafe void EnableDeps()
  {
    Module1.np(m_dm, 0);
  }
  
  public virtual void SetCacheDeps(bool b)
  {
    m_thread_context.CacheDeps = b;
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public virtual bool GetCacheDeps()
  {
  	return m_thread_context.CacheDeps;
  }
  
  public utl_mgd.SafeMutex ObtainMutex()
  {
  	// The mutex is still held when this returns; releasing it is left to the caller.
  	m_thread_context.ObtainMutex(false);
  	return m_thread_context.Mutex;
  }  

}

} // namespace depman

namespace depman {
using System;
using System.Collections;

// Adapts a utl_mgd.Function to the DepNodeCallback signature.
internal class NodeCallbackF {
	public utl_mgd.Function f;
	
	public NodeCallbackF(utl_mgd.Function _f) {
		f = _f;
	}
	
	public void Invoke(int client_handle, int h, Engine.NodeStatus s)
	{
		// The boxed order client_handle, h, s is the argument order the wrapped Function receives.
		object[] args = { client_handle, h, s };
		f.Invoke(args);
	}
}

internal class unique_string_collection {
	public Hashtable h = new Hashtable();
	
	public unique_string_collection(){
	}
	
	public void Add(string s) { 
		// Every string maps to true, so adding a duplicate just overwrites its entry.
		h[s] = true;
	}
	
	/// <summary>
	/// Keys is a live view of the table, so later Adds show up in a collection already returned.
	/// </summary>
	public ICollection Get() { return h.Keys; } // must treat as read only
}
} // namespace depman

namespace depman {

using System;
using System.Collections;
using System.Threading;

internal class NQThreadDataStorage {
    private static NQThreadData make_thread_data()
    {
      utl_mgd.Mailbox<Msg> m = new utl_mgd.Mailbox<Msg>();
      // ThreadLocal runs this factory on the thread that first reads Value, so each thread
      // captures itself and gets its own new Mailbox.
      return new NQThreadData(Thread.CurrentThread,m);
    }
	public static ThreadLocal<NQThreadData> s_data = new ThreadLocal<NQThreadData>(make_thread_data);
    
}

// Mediator implementation

internal class BooleanMediatorImp : BooleanMediator {
	
	protected class HandleMessageF: utl_mgd.FunctionBase {
		private BooleanMediatorImp mediator;
		private MediatorMsg m;
		
		public HandleMessageF(BooleanMediatorImp mediator_, MediatorMsg _m) {
			mediator = mediator_;
			m = _m;
		}
		
		/// <summary>
		/// The argument array is ignored; the task just hands its stored message to the mediator.
		/// </summary>
		public override object Invoke(object[] a) {
			mediator.HandleMessage(m);
			return null;
		}
	}
	
	private Engine.BooleanCallback m_callback;
	private utl_mgd.SafeEvent m_event;
	private bool m_value;
	protected utl_mgd.TaskQueue m_task_queue;
	
	protected virtual void set_value(bool b)
	{
		// Only a real change does anything: true sets the event so WaitValueTrue returns, false
		// resets it, and then the callbacks get the new value.
		if( b != m_value)
		{
			m_value = b;
			if(b)
			{
				m_event.Set();
			} else 
			{
				m_event.Reset();
			}
			Engine.BooleanCallback cb = m_callback;
			if(cb != null)
			{
				cb(m_value);
			}
		} 
	}
	
	protected void HandleMessage(MediatorMsg m)
	{
		MediatorMsgCode mc = m.Code;
		switch(mc)
		{
			case MediatorMsgCode.SET_VALUE:
				set_value(m.data);
				break;
			case MediatorMsgCode.ADD_CALLBACK:
				// The new callback is called with the current value before being combined in, so
				// it starts in step with the mediator.
				m.cb(m_value);
				m_callback = m_callback + m.cb;
				break;
			case MediatorMsgCode.REMOVE_CALLBACK:
				// Delegate subtraction removes the last matching entry, and removing a callback
				// that is absent changes nothing.
				m_callback = m_callback - m.cb;
				break;
		}
	}
	
	// The constructor
	public BooleanMediatorImp(bool bInitialValue, utl_mgd.TaskQueue tq)
	{
		m_event = new utl_mgd.SafeEvent("MediatorUpToDate");
		m_task_queue = tq;
		// m_value starts false, so an initial false changes nothing and leaves the event
		// untouched, while an initial true sets the event.
		set_value(bInitialValue);
	}
    
    ///////////////// IBooleanMediator Methods //////////

	public void SetValue(bool b) {
		MediatorMsg m = new MediatorMsg();
		m.Code = MediatorMsgCode.SET_VALUE;
		m.data = b;
		// Queued, so Value may still report the old state until the task queue runs this message.
		m_task_queue.EnqueueTask(new HandleMessageF(this, m));
	}

	// Thread safe
	public virtual void WaitValueTrue(int timeout)
	{
		m_event.WaitOneWithTimeout(timeout);
	}
 	
 	// Thread safe
	public virtual void AddCallback(Engine.BooleanCallback b)
	{
		MediatorMsg m = new MediatorMsg();
		m.Code = MediatorMsgCode.ADD_CALLBACK;
		m.cb = b;
		m_task_queue.EnqueueTask(new HandleMessageF(this, m));
	}
	
	// Thread safe
	public virtual void RemoveCallback(Engine.BooleanCallback b)
	{
		MediatorMsg m = new MediatorMsg();
		m.Code = MediatorMsgCode.REMOVE_CALLBACK;
		m.cb = b;
		m_task_queue.EnqueueTask(new HandleMessageF(this, m));
	}
	
	public virtual bool Value { 
		[ return : MarshalAs(UnmanagedType.U1) ]
		get
		{ 
			// The base getter reads the field without locking; UpToDateMediatorImp overrides it to
			// read under its mutex.
			return m_value;
		}
 	}
 }
 
 internal class UpToDateMediatorImp : BooleanMediatorImp {
	
	/// <summary>
	/// Guards the value and the generation counter, which the public calls and the queued SetValueF
	/// tasks both touch.
	/// </summary>
	private utl_mgd.SafeMutex m_mutex = new utl_mgd.SafeMutex("MediatorUpToDateMutex");
 	
 	// This locking prevents state change of UpToDateMediator while job is running
 	protected override void set_value(bool b)
 	{
 		m_mutex.WaitOne();
 		try {
 			base.set_value(b);
 		} finally {
 			m_mutex.ReleaseMutex();
 		}
 	}
 	
 	// The constructor
	public UpToDateMediatorImp(bool bInitialValue, utl_mgd.TaskQueue tq) : base(bInitialValue, tq) { }
 	
 	// The enqueues so far; each one starts a generation of the value.
 	private int m_generation;
 	
 	/// <summary>
 	/// Unlike SetValue this applies at once on the calling thread, so the state is false before the
 	/// caller goes on. Returns the new generation, which the enqueue hands to the queue thread.
 	/// </summary>
 	public int SynchronousUpToDateFalse()
 	{
 		m_mutex.WaitOne();
 		try {
 			// For example, generation 3 becomes 4, the value drops to false immediately, and 4 is
 			// returned.
 			m_generation++;
 			set_value(false);
 			return m_generation;
 		} finally {
 			m_mutex.ReleaseMutex();
 		}
 	}
 	
 	/// <summary>
 	/// The queue thread's state once it has seen the enqueue of that generation. It is applied on
 	/// the task queue, so a true that a later enqueue overtook is dropped there.
 	/// </summary>
 	public void SetValue(bool b, int generation)
 	{
 		// Deferred to the task queue, where SetValueF compares the generation under the mutex.
 		m_task_queue.EnqueueTask(new SetValueF(this, b, generation));
 	}
 	
 	private class SetValueF : utl_mgd.FunctionBase {
 		private readonly UpToDateMediatorImp m_mediator;
 		private readonly bool m_value;
 		private readonly int m_gen;
 		
 		public SetValueF(UpToDateMediatorImp mediator, bool b, int generation) {
 			m_mediator = mediator;
 			m_value = b;
 			m_gen = generation;
 		}
 		
 		public override object Invoke(object[] a) {
 			m_mediator.m_mutex.WaitOne();
 			try {
 				// A false is always applied, but a true is applied only for the newest generation:
 				// with enqueues numbered 4 and 5, SetValue(true, 4) is dropped and SetValue(true,
 				// 5) applies.
 				if (!m_value || m_gen == m_mediator.m_generation) m_mediator.set_value(m_value);
 			} finally {
 				m_mediator.m_mutex.ReleaseMutex();
 			}
 			return null;
 		}
 	}
 	
	public override bool Value { 
		[ return : MarshalAs(UnmanagedType.U1) ]
		get
		{ 
			// Reading under the mutex keeps a caller from seeing the value partway through
			// set_value or a generation check.
			m_mutex.WaitOne();
			try {
				return base.Value; 
			} finally {
				m_mutex.ReleaseMutex();
			}
		}
 	}
 }
 
} // namespace depman
