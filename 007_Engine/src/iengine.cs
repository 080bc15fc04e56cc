using System.Collections;
using System;
using System.Runtime.InteropServices;

namespace Engine
{
	/// <summary>
	/// The parameter order and types form the callback contract for every host. h and
	/// trigger_handle are node handles, and the cookies are the values hosts passed to the mutating
	/// calls.
	/// </summary>
	public delegate void NodeCallback(int h, NodeStatus s, int client_cookie, int trigger_handle, int trigger_cookie);

	/// <summary>
	/// The interface is exposed to COM as IUnknown-based, so the order of its members fixes the
	/// vtable slots. Inserting, removing or reordering members breaks existing native callers. Add
	/// new members only at the end, or in a new interface with its own Guid.
	/// </summary>
	[ Guid ("6F28C7A3-0A1A-11E0-9918-11F8E2A8C36C"),
	  InterfaceType (ComInterfaceType.InterfaceIsIUnknown) ]
	public interface IEngine : IDisposable
	{
		int AddAfter(int h, String expr, int priority, int client_cookie);
		int AddAfterAndSet(int h, String expr, int priority, int client_cookie, String valuespec);
		int AddBefore(int h, String expr, int priority, int client_cookie);
		int AddBeforeAndSet(int h, String expr, int priority, int client_cookie, String valuespec);
		void MoveAfter(int h1, int h2, int client_cookie);
		void MoveBefore(int h1, int h2, int client_cookie);
		void Remove(int h, int client_cookie);
		void Update(int h, String expr, int priority, int client_cookie);

		void SetPriority(int h, int priority);
		int GetPriority(int h);

		void SetAutoCalc(bool b);
		bool GetAutoCalc();
		void SetSynchronousCallbacks(bool b);
		bool GetSynchronousCallbacks();

		int GetMessageQueueSize();

		IDictionary GetValueSync(int h, int client_cookie);
		IDictionary GetValueAsync(int h, int client_cookie);
		IDictionary GetValueAfter(int h, String nm);
		IDictionary GetValueAfterAsync(int h, String nm);
		IDictionary GetValueAt(int h, String nm);
		IDictionary GetValueAtAsync(int h, String nm);
		IDictionary GetValueBefore(int h, String nm);
		IDictionary GetValueBeforeAsync(int h, String nm);
		IDictionary GetLastAvailable(String nm);
		IDictionary GetLastAvailableAsync(String nm);
		int IsBoundAt (int h, String nm);

		void SetValue(int h, String valuespec);

    void TreatAsReady(int h);

		void ProtectRegionValue (int h);
		bool IsRegionValueProtected (int h);

		int AddRegionAfter(int h, int client_cookie);
		int AddRegionBefore(int h, int client_cookie);
		int AddChild(int h, String expr, int priority, int client_cookie);
		int AddChildAndSet(int h, String expr, int priority, int client_cookie, String valuespec);
		void Adopt (int parent, int child, int client_cookie);
		void Replace(int h, String expr, int priority, int client_cookie);
		int AddAggregateAfter(int h, String parent, ICollection children, int priority, int client_cookie);
		int AddAggregateAfterAndSet(int h, String parent, ICollection children, int priority, int client_cookie, String valuespec);
		int AddAggregateBefore(int h, String parent, ICollection children, int priority, int client_cookie);
		int AddAggregateBeforeAndSet(int h, String parent, ICollection children, int priority, int client_cookie, String valuespec);

		IList Children(int h);
		int ChildCount(int h);
		int Child(int h, int index);
		int Parent(int h);
    IList GetTopNodes();

    void PermitEventCallbacks( int h, bool bPermitted );
    bool EventCallbacksPermitted( int h );

    void StopWorkers();
    void StartWorkers();
		void SetNumThreads (int n);
		int GetNumThreads();
		String GetVersion();
		void SetOption(String name, Object value);
		Object GetOption (String name);
		void SetOptions (Object [] options);
		void AddNodeCallback(NodeCallback callback);
    /// <summary>
    /// IsBusy and IsUpToDate each have a matching event, so a host can read the current state
    /// before it subscribes and avoid missing a change.
    /// </summary>
    bool IsBusy {get;}
    event BooleanCallback OnBusy;
    bool IsUpToDate {get;}
    event BooleanCallback OnUpToDate;
    void WaitUpToDate ();
    void WaitUpToDateWithTimeout( int timeout );

    void LoadMplFileRec( string filename );

    string GetMplModuleName( String fname );

    IList GetDefined( int h );
    int GetDefinition( String nm, int h );
    IList GetDependencies( int h );
    IList GetDependents( String nm, int h );

    /// <summary>
    /// COM has no overloading, so when a type library is exported the second PeekValue gets a
    /// decorated name. Native callers bind to that name and to its slot, not to the C# signature.
    /// </summary>
    IDictionary PeekValue(int h, int client_cookie, bool bQuoteForXaml);
    IDictionary PeekValue(int h, int client_cookie);

    /// <summary>
    /// The two RegisterComponent overloads are also renamed when exported to COM, so keep their
    /// relative order.
    /// </summary>
    int RegisterComponent (IMathcadComponent component, int handle);
    int RegisterComponent (IMathcadComponent component);
    IMathcadComponent LookupComponent (int handle);
    IMathcadComponent UnregisterComponent (int handle);

    void RecalculateAll();
	}

	// This interface is not COM visible.
	// It may be obtained from queryinterface when the
	// hosting context knows that this should be okay.
	public interface IEnginePriv : IEngine
	{
		void Initialize(String appData);
	}


	// This interface is not okay for general hosting.
	// If can be obtained from queryinterface when we are sure the hosting
	// context is expecting this, based on the constructor used.
	//
	[ Guid ("6F293CD4-0A1A-11E0-A6FD-11F8E2A8C36C"),
	  InterfaceType (ComInterfaceType.InterfaceIsIUnknown) ]
	public interface IEngineUnstable : IEngine
	{
		/// <summary>
		/// This returns an int rather than NodeType, so callers compare it with the NodeType values
		/// cast to int.
		/// </summary>
		int GetNodeType(int h);
	}

	// for notify (shell integration)
	[ Guid ("6F293CD5-0A1A-11E0-945F-11F8E2A8C36C"),
	  InterfaceType (ComInterfaceType.InterfaceIsIUnknown) ]
	public interface IMCEngine : IEngine
	{
		void AddNotify(int h);
		void RemoveNotify(int h);
		void StartNotify();
	}


	/// <summary>
	/// The interface Guids are fixed identities that callers query for. Changing a member's
	/// signature needs a new Guid, not an edit in place.
	/// </summary>
	[ Guid ("6F2963E4-0A1A-11E0-9644-11F8E2A8C36C"),
	  InterfaceType (ComInterfaceType.InterfaceIsIUnknown) ]
	public interface IFactory : IDisposable
	{
		void Initialize(String appData);
		bool VerifyIntegrity();
		int WorkerStackSize
		{
			get;set;
		}
		IEngine NewEngine();
		ICollection GetEngines();
	}


	[ Guid ("6F2963E5-0A1A-11E0-8E40-11F8E2A8C36C"),
	  InterfaceType (ComInterfaceType.InterfaceIsIUnknown) ]
	public interface IFactoryFactory
	{
		void AppendPath(String path);
		IFactory NewFactory();
	}


	/// <summary>
	/// These numbers cross the interop boundary in NodeCallback, so existing values must keep their
	/// numbers. New states should take new numbers.
	/// </summary>
	public enum NodeStatus
	{
		NODE_INVALID = 0,
		// node is invalid
		NODE_COMPUTING = 1,
		// node is out-of-date and recomputing
		NODE_NOT_COMPUTING = 2,
		// node is out-of-date but not recomputing
		NODE_READY = 3,
		// node is up-to-date
		NODE_TREATED_READY = 4,
		// node is treated as up-to-date and its value is really up-to-date
		Dirty = 5,
		// node is out-of-date (depman)
		Busy = 6,
		// node started computing (depman)
		Idle = 7,
		// node stopped computing (depman)
		// The engine's names (011): computing starts and stops, and the status change that
		// depman reports as out-of-date; attribute changes and busy notices are the engine's own.
		start_computing = Busy,
		abort_computing = Idle,
		status_changed = Dirty,
		attributes_changed = 8,
		ns_busy_true = 9,
		ns_busy_false = 10,
	}

	/// <summary>
	/// These values are returned as raw ints by GetNodeType, so their numbering is part of the
	/// contract.
	/// </summary>
	public enum NodeType
	{
		AUTO_EVAL_ON = 0,
		AUTO_EVAL_OFF = 1
	}

	/// <summary>Variables and built-ins of the engine's Lisp side (the function browser lists the built-ins by their categories).</summary>
	public interface IBuiltin
	{
		object GetVariable(string name);
		void SetVariable(string name, object value);
		void UnsetVariable(string name);
		IList GetBuiltins();
		/// <summary>The menu categories of the built-in of that name (e.g. SolvingFns); empty for another name.</summary>
		IList GetBuiltinCategories(string name);
	}
}
