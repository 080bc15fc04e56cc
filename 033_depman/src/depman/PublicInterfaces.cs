/*
 * Declares the public contract of the dependency manager. IDepman lets clients add, move, update,
 * remove and query nodes named by integer handles. Action and Environment describe the work a node
 * runs and the lookups it can make. NodeQueue describes the worker-driven queue, and
 * BooleanMediator describes observable busy and up-to-date flags. Internal delegates and
 * MediatorMsg carry callbacks and messages between the internal parts.
 */
using System;
using System.Collections;
using System.Threading;

namespace depman
{
	public interface Action: IDisposable
	{
		ActionResult Invoke(Environment env, object state);
		ICollection GetDefs();
		bool IsUndefine();
		bool IsChildOnly();
	}

	public interface Environment
	{
		IDictionary Lookup(string name);
		IDictionary LookupEx(string name, ScopingMode m);
		void ExecuteInterruptibly(ThreadStart ts, bool bCoopOnly);
		int GetRegionId();
	}

	public delegate void DepNodeCallback
		(int client_handle, int h, Engine.NodeStatus s);

	public interface IDepman: IDisposable
	{
		void AddNodeCallback
			(utl_mgd.Function f);
		void AddNodeCallback
			(DepNodeCallback c);
		void AddBusyCallback
			(utl_mgd.Function f);
		void AddBusyCallback
			(Engine.BooleanCallback b);
		void RemoveBusyCallback
			(Engine.BooleanCallback b);
		bool IsBusy
		{
			get; 
		}
		void AddUpToDateCallback
			(utl_mgd.Function f);
		void AddUpToDateCallback
			(Engine.BooleanCallback b);
		void RemoveUpToDateCallback
			(Engine.BooleanCallback b);
		bool IsUpToDate
		{
			get;
		}


		int AddAfter
			( int h
			, Scope s
			, Action a
			, ICollection static_deps
			, int priority
			, int client_handle
			);
		int AddBefore
			( int h
			, Scope s
			, Action a
			, ICollection static_deps
			, int priority
			, int client_handle
			);
		void BeginMove();
		void MoveAfter(int h1, int h2, Scope s);
		void MoveBefore(int h1, int h2, Scope s);
		void EndMove();
		void Remove(int h);
		void Update
			( int h
			, Action a
			, ICollection static_deps
			, int priority
			);
		void Lock(int h);
		void SetEnvScope(int h, Scope s);
		void SetPriority(int h, int priority);
		int GetPriority(int h);
		void TreatAsReady(int h);
		void SetTimer(int h, NodeTimer timer);
		void SetNotifyComputing(int h, bool b);
		void SetAutoCalc(bool b);
		bool GetAutoCalc();
		IDictionary GetValueAt(int h, string name, bool bSync, ResolveMode mode, IDictionary pending_value);
		int IsBoundAt(int h, string name);
		IDictionary GetAllValues(int h, bool bSync);
		IDictionary Ready(int h);
		IList GetDefined(int h);
		int GetDefinition(string name, int h);
		IList GetDependencies(int h);
		IList GetDependents(string name, int h);
		void StartWorkers(int n);
		void StopWorkers();
		Mcd.RuntimeOptions GetRuntimeOptions();
		void SetNumThreads(int n);
		int GetNumThreads();
		void WaitUpToDate(int timeout);
		void StopMessages();
		ICollection GetHandles();
		void DisableDeps();
		void EnableDeps();
		void SetCacheDeps(bool b);
		bool GetCacheDeps();
		void DumpNodes(string filename);

	}

	public interface NodeQueue: IDisposable
	{
		/// <summary>
		/// In NodeQueueImp, StartWorkers(n) and StopWorkers simply call SetNumThreads(n) and
		/// SetNumThreads(0), and a negative count throws ArgumentOutOfRangeException.
		/// </summary>
		void StartWorkers(int n);
		void StopWorkers();
		Mcd.RuntimeOptions GetRuntimeOptions();
		void SetNumThreads(int n);
		int GetNumThreads();
		/// <summary>
		/// In NodeQueueImp, Enqueue returns without waiting for the queue thread, while Dequeue
		/// blocks until that thread replies.
		/// </summary>
		unsafe void Enqueue(Position * p);
		unsafe void Dequeue(Position* p);
		/// <summary>
		/// NodeQueueImp posts the thread id to its queue thread and returns at once.
		/// </summary>
		void Interrupt(int threadId);
		void SetAutoCalc(bool b);
		/// <summary>
		/// NodeQueueImp reads and writes the autocalc flag under the shared thread context's mutex,
		/// and switching it on wakes the queue thread.
		/// </summary>
		bool GetAutoCalc();
		/// <summary>
		/// In NodeQueueImp this flag is true only when no nodes are pending and no worker is busy,
		/// and each Enqueue clears it at once.
		/// </summary>
		BooleanMediator GetUpToDateMediator();
		BooleanMediator GetBusyMediator();
	}

	public interface BooleanMediator
	{
		void AddCallback(Engine.BooleanCallback b);
		void RemoveCallback(Engine.BooleanCallback b);
		void WaitValueTrue(int timeout);
		bool Value
		{ 
			get;
		}
	}

	public enum ScopingMode
	{
		NORMAL,
		CHILD_ONLY,
		EXCLUDE_CHILD,
	}

	public enum ResolveMode
	{
		AT,
		BEFORE,
		AT_OR_BEFORE,
	}

	internal unsafe delegate void PosCallback(Position* h, Engine.NodeStatus s);
	internal delegate void InterruptCallback(int threadId);
	internal unsafe delegate bool TreatedReadyInvalidCallback(Position* p);
	internal struct MediatorMsg
	{
		public MediatorMsgCode Code;
		public bool data;
		public Engine.BooleanCallback cb;
	}
	internal unsafe delegate void PosQueueCallback
		(Position* h, bool bEnqueue);
	internal unsafe interface SEnvironment
	{
		Position* Lookup(Scope s, DSym sym);
		SharedThreadContext GetSharedThreadContext();
		int GetRegionId();
	}

	internal delegate void OnDep(Scope p0, DSym p1, ScopingMode p2, DependencyType p3) ;
	internal delegate void StringVoid(string s) ;
}
