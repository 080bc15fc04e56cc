// The dependency manager that the native DepManager/Position held, written in managed code: the
// ordered nodes, name resolution through scopes, dependency tracking, out-of-date propagation and
// computation. Depman reaches it through the Module1 calls in Module1.Depman.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace depman
{
	internal static class CachingEnvThreadStatic
	{
		[ThreadStatic] public static bool s_cache_deps;
	}

	/// <summary>
	/// A position's action chain: the action, its state and result, and the names it looked up.
	/// </summary>
	internal class ActionChainMgd
	{
		private Action m_action;
		private object m_state;
		private object m_result;
		private readonly CachingEnv m_env;
		private readonly HashSet<string> m_deps = new HashSet<string>();
		private readonly List<string> m_static_deps = new List<string>();
		internal readonly List<Scope> EnvScopes = new List<Scope>();

		public ActionChainMgd(PosObj p, Action a) { m_action = a; m_env = new CachingEnv(p); }

		public Action action() { return m_action; }
		public CachingEnv env() { return m_env; }
		public object state() { return m_state; }
		public object result() { return m_result; }
		public void set_result(object o) { m_result = o; }
		public void OnUnload() { if (m_action != null) m_action.Dispose(); }
		public void add_env_scope(Scope s) { EnvScopes.Add(s); }
		public void remove_env_scope(Scope s) { EnvScopes.Remove(s); }
		public void AddStaticDep(string name) { m_static_deps.Add(name); }
		public void ClearDeps() { m_deps.Clear(); }
		public void RegisterDeps() { foreach (string s in m_static_deps) m_deps.Add(s); }
		public void UnregisterDeps() { m_deps.Clear(); }
		public void AddDep(string name) { m_deps.Add(name); }
		public bool DependsOn(ICollection names)
		{
			if (names != null) foreach (string s in names) if (m_deps.Contains(s)) return true;
			return false;
		}

		public void GetDeps(StringVoid f) { foreach (string s in m_deps) f(s); }

		/// <summary>
		/// The versions of the definitions the chain read, keyed by scope and name.
		/// </summary>
		public Dictionary<CacheKey, int> TreatAsReadyDeps(Dictionary<CacheKey, int> d)
		{
			if (d == null) d = new Dictionary<CacheKey, int>();
			PosObj p = m_env.Position;
			foreach (string s in m_deps) {
				PosObj q = p.Graph.Resolve(p, s, ScopingMode.NORMAL);
				CacheKey k; k.Scope = q != null ? q.Scope.Id : -1; k.Name = s;
				d[k] = q != null ? q.Version : 0;
			}
			return d;
		}

		/// <summary>
		/// Runs the action and its continuations with the mutex released, as Module1.Step does.
		/// </summary>
		public object Run(SharedThreadContext tc)
		{
			ActionResult r = default(ActionResult);
			Action a = m_action;
			object state = m_state;
			tc.ReleaseMutex(false);
			try {
				tc.CheckInterrupt();
				while (a != null) {
					r = a.Invoke(m_env, state);
					a = r.next;
					state = r.state;
				}
				tc.CheckInterrupt();
			} finally {
				tc.ObtainMutex(false);
			}
			m_state = state;
			return r.result;
		}
	}

	/// <summary>
	/// The Environment an action sees: lookups resolve before its position and are recorded as
	/// dependencies.
	/// </summary>
	internal class CachingEnv : Environment
	{
		public readonly PosObj Position;
		private bool m_needs_check;

		public CachingEnv(PosObj p) { Position = p; }

		public IDictionary Lookup(string name) { return LookupEx(name, ScopingMode.NORMAL); }
		public IDictionary LookupEx(string name, ScopingMode m) { return Position.Graph.Lookup(Position, name, m); }
		public void ExecuteInterruptibly(ThreadStart ts, bool bCoopOnly) { ts(); }
		public int GetRegionId() { return Position.Scope != null ? Position.Scope.Id : 0; }

		public bool needs_check() { return m_needs_check; }
		public void set_needs_check(bool b) { m_needs_check = b; }
		public bool check_changed() { return Position.Dirty && !Position.Busy; }
	}

	/// <summary>
	/// One node of the graph (what the native Position held).
	/// </summary>
	internal unsafe class PosObj
	{
		public readonly DepGraph Graph;
		public readonly SharedThreadContext Context;
		public readonly Position* Ptr;
		public readonly int Handle, ClientHandle;
		public readonly PosCallback Notify;
		public readonly PosQueueCallback Queue;
		public readonly InterruptCallback Interrupt;
		public readonly TreatedReadyInvalidCallback TreatedReadyInvalid;
		public readonly utl_mgd.SafeEvent ReadyEvent = new utl_mgd.SafeEvent("PositionReady");
		public ActionChainMgd Chain;
		public ICollection Defs;
		public Scope Scope, EnvScope;
		public IDictionary Values;
		public Dictionary<CacheKey, int> TreatedDeps;
		public NodeTimer Timer;
		public int Priority, Version, ThreadId;
		public bool Dirty, Busy, Locked, Removed, TreatedReady, NotifyComputing, CallbacksEnabled = true;

		public PosObj(Position* ptr, DepGraph g, SharedThreadContext tc, PosCallback notify, PosQueueCallback q,
			InterruptCallback i, TreatedReadyInvalidCallback t, int handle, int client_handle)
		{
			Ptr = ptr; Graph = g; Context = tc; Notify = notify; Queue = q; Interrupt = i;
			TreatedReadyInvalid = t; Handle = handle; ClientHandle = client_handle;
		}

		public bool IsUndefine { get { return Chain != null && Chain.action() != null && Chain.action().IsUndefine(); } }

		public bool Defines(string name)
		{
			if (Defs != null) foreach (string s in Defs) if (s == name) return true;
			return false;
		}

		public int Ordinal { get { return Graph.Nodes.IndexOf(this); } }

		/// <summary>
		/// Marks the node out of date and, the first time, every later node that uses a name it
		/// defines (a locked node keeps its value).
		/// </summary>
		public void MarkDirty(ICollection names)
		{
			if (Locked || Removed) return;
			if (TreatedReady && TreatedReadyInvalid != null && TreatedReadyInvalid(Ptr)) return;
			bool was = Dirty;
			Dirty = true;
			TreatedReady = false;
			TreatedDeps = null;
			Version++;
			ReadyEvent.Reset();
			if (CallbacksEnabled) Notify(Ptr, Engine.NodeStatus.Dirty);
			if (Busy) Interrupt(ThreadId);
			Queue(Ptr, true);
			if (!was || names != Defs) Graph.Propagate(this, names, Ordinal + 1);
		}

		public void SetAction(Action a, ICollection static_deps)
		{
			ICollection old = Defs;
			if (Chain != null && Chain.action() != a) Chain.OnUnload();
			Chain = new ActionChainMgd(this, a);
			if (EnvScope != null) Chain.add_env_scope(EnvScope);
			if (static_deps != null) foreach (string s in static_deps) Chain.AddStaticDep(s);
			Chain.RegisterDeps();
			Defs = a != null ? a.GetDefs() : null;
			Locked = false;
			MarkDirty(Engine.CollectionUtils.Concat(old, Defs));
		}

		public void SetBusy(bool b)
		{
			Busy = b;
			ThreadId = Thread.CurrentThread.ManagedThreadId;
			if (NotifyComputing && CallbacksEnabled) Notify(Ptr, b ? Engine.NodeStatus.Busy : Engine.NodeStatus.Idle);
		}

		/// <summary>
		/// Computes the node if it is out of date; called with the mutex held. A result that a change
		/// or an interrupt overtook is dropped, and the node stays queued.
		/// </summary>
		public void Compute()
		{
			while (Busy && Dirty && ThreadId != Thread.CurrentThread.ManagedThreadId) {
				Context.ReleaseMutex(false);
				try { ReadyEvent.WaitOneWithTimeout(100); } finally { Context.ObtainMutex(false); }
			}
			if (!Dirty || Removed || Busy || Chain == null) return;
			int version = Version;
			SetBusy(true);
			if (Timer != null) Timer.Start();
			object result;
			try {
				Chain.UnregisterDeps();
				Chain.RegisterDeps();
				result = Chain.Run(Context);
			} catch (Exception e) {
				if (Module1.IsSafeAbort(e)) return;
				result = e;
			} finally {
				SetBusy(false);
			}
			if (version != Version || Removed) return;
			Chain.set_result(result);
			Values = result as IDictionary;
			Dirty = false;
			ReadyEvent.Set();
		}
	}

	/// <summary>
	/// The nodes in document order, and what DepManager answered about them.
	/// </summary>
	internal unsafe class DepGraph
	{
		public readonly List<PosObj> Nodes = new List<PosObj>();
		public readonly Dictionary<int, IntPtr> Handles = new Dictionary<int, IntPtr>();
		public readonly List<IntPtr> Removed = new List<IntPtr>();
		public readonly SharedThreadContext Context;
		public bool DepsEnabled = true;

		public DepGraph(SharedThreadContext tc) { Context = tc; }

		public void Insert(PosObj p, PosObj at, bool before)
		{
			Nodes.Remove(p);
			int i = at == null ? (before ? Nodes.Count : 0) : Nodes.IndexOf(at) + (before ? 0 : 1);
			Nodes.Insert(i, p);
		}

		public void Propagate(PosObj from, ICollection names, int start)
		{
			if (names == null) return;
			for (int i = Math.Max(start, 0); i < Nodes.Count; i++) {
				PosObj q = Nodes[i];
				if (q != from && q.Chain != null && q.Chain.DependsOn(names)) q.MarkDirty(q.Defs);
			}
		}

		/// <summary>
		/// The node that defines name in scope, at p or before it as mode says; the last node when p
		/// is null.
		/// </summary>
		public PosObj Find(int scope, string name, PosObj p, ResolveMode mode)
		{
			int i = p == null ? Nodes.Count - 1 : Nodes.IndexOf(p) - (mode == ResolveMode.BEFORE ? 1 : 0);
			for (; i >= 0; i--) {
				PosObj q = Nodes[i];
				if (q.Scope != null && q.Scope.Id == scope && q.Defines(name)) return q;
				if (mode == ResolveMode.AT) break;
			}
			return null;
		}

		/// <summary>
		/// Resolves name for p's computation: first in its env (child) scopes, then in its own scope
		/// and the parents, each time in the nodes before p.
		/// </summary>
		public PosObj Resolve(PosObj p, string name, ScopingMode m)
		{
			if (m != ScopingMode.EXCLUDE_CHILD && p.Chain != null) {
				foreach (Scope s in p.Chain.EnvScopes) {
					PosObj q = Find(s.Id, name, p, ResolveMode.BEFORE);
					if (q != null) return q;
				}
			}
			if (m == ScopingMode.CHILD_ONLY) return null;
			for (Scope s = p.Scope; s != null; s = s.Parent) {
				PosObj q = Find(s.Id, name, p, ResolveMode.BEFORE);
				if (q != null) return q;
			}
			return null;
		}

		/// <summary>
		/// An action's lookup: records the dependency and returns the definer's values, computing the
		/// definer first when it is out of date. An undefined name gives null.
		/// </summary>
		public IDictionary Lookup(PosObj p, string name, ScopingMode m)
		{
			Context.ObtainMutex(false);
			try {
				if (DepsEnabled && p.Chain != null) p.Chain.AddDep(name);
				PosObj q = Resolve(p, name, m);
				if (q == null || q.IsUndefine) return null;
				q.Compute();
				return q.Values;
			} finally {
				Context.ReleaseMutex(false);
			}
		}

		public void Dump(string filename)
		{
			using (StreamWriter w = new StreamWriter(filename)) {
				foreach (PosObj p in Nodes) {
					w.Write("{0} client={1} scope={2} dirty={3} defs=", p.Handle, p.ClientHandle,
						p.Scope != null ? p.Scope.Id : -1, p.Dirty);
					if (p.Defs != null) foreach (string s in p.Defs) w.Write(s + " ");
					w.Write("deps=");
					if (p.Chain != null) p.Chain.GetDeps(s => w.Write(s + " "));
					w.WriteLine();
				}
			}
		}
	}

	/// <summary>
	/// What the node queue asks of a position.
	/// </summary>
	internal static unsafe class PositionNative
	{
		/// <summary>
		/// A node with a priority above zero goes to the front of the queue.
		/// </summary>
		public static bool IsPrepended(PositionBase* p) { return Module1.Pos(p).Priority > 0; }
		public static int GetOrder(PositionBase* p) { return Module1.Pos(p).Ordinal; }

		/// <summary>
		/// Computes p; true when it is still out of date afterwards.
		/// </summary>
		public static bool Compute(Position* p)
		{
			PosObj o = Module1.Pos((PositionBase*)p);
			o.Context.ObtainMutex(false);
			try { o.Compute(); return o.Dirty && !o.Removed; } finally { o.Context.ReleaseMutex(false); }
		}
	}
}
