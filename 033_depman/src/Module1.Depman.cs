// The native dependency-manager functions that the façade (depman.cs) calls, written over the
// managed model in depman/DepGraph.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using depman;
using Action = depman.Action;

internal partial class Module1
{
	/// <summary>
	/// A native-shaped block whose first word holds a GCHandle to o.
	/// </summary>
	internal unsafe static void* Root(object o)
	{
		void* p = @new((uint)IntPtr.Size);
		*(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(o));
		return p;
	}

	internal unsafe static object Obj(void* p)
	{
		if (p == null) throw new ArgumentException("no such node");
		return GCHandle.FromIntPtr(*(IntPtr*)p).Target;
	}

	internal unsafe static void FreeRoot(void* p)
	{
		GCHandle.FromIntPtr(*(IntPtr*)p).Free();
		delete(p);
	}

	internal unsafe static PosObj Pos(PositionBase* p) { return (PosObj)Obj(p); }
	internal unsafe static DepGraph Graph(void* dm) { return (DepGraph)Obj(dm); }

	// Position constructor: the managed node lives behind the block.
	internal unsafe static Position* afv(Position* p, DepManager* dm, SharedThreadContext tc, PosCallback notify,
		PosQueueCallback q, InterruptCallback i, TreatedReadyInvalidCallback t, int handle, int client_handle)
	{
		*(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(new PosObj(p, Graph(dm), tc, notify, q, i, t, handle, client_handle)));
		return p;
	}

	// Links p after (aaw) or before (aax) the node at; a null node means the start (after) or the end (before).
	internal unsafe static void aaw(NodeLink* p, NodeArray* nodes, NodeLink* at)
	{
		Graph(nodes).Insert(Pos((PositionBase*)p), at == null ? null : Pos((PositionBase*)at), false);
	}

	internal unsafe static void aax(NodeLink* p, NodeArray* nodes, NodeLink* at)
	{
		Graph(nodes).Insert(Pos((PositionBase*)p), at == null ? null : Pos((PositionBase*)at), true);
	}

	internal unsafe static int aex(PositionBase* p) { return Pos(p).ClientHandle; }
	internal unsafe static int aew(PositionBase* p) { return Pos(p).Handle; }
	// Queue index: -1 once removed, 0 for the front of the queue, 1 for the back.
	internal unsafe static int aef(PositionBase* p) { PosObj o = Pos(p); return o.Removed ? -1 : o.Priority > 0 ? 0 : 1; }
	internal unsafe static int aeg(PositionBase* p) { return Pos(p).Priority; }
	internal unsafe static void aeh(PositionBase* p, int priority) { Pos(p).Priority = priority; }
	internal unsafe static void aee(PositionBase* p, Action a, ICollection static_deps) { Pos(p).SetAction(a, static_deps); }
	internal unsafe static void aep(PositionBase* p, Scope s) { Pos(p).Scope = s; }
	internal unsafe static Scope aen(PositionBase* p) { return Pos(p).Scope; }
	internal unsafe static void afp(PositionBase* p) { Pos(p).Locked = true; }
	internal unsafe static void afb(PositionBase* p, NodeTimer t) { Pos(p).Timer = t; }
	internal unsafe static void afc(PositionBase* p, bool b) { Pos(p).NotifyComputing = b; }
	internal unsafe static bool afq(PositionBase* p) { return Pos(p).IsUndefine; }
	internal unsafe static ICollection aes(PositionBase* p) { return Pos(p).Defs; }
	internal unsafe static void aet(PositionBase* p, StringVoid f) { PosObj o = Pos(p); if (o.Chain != null) o.Chain.GetDeps(f); }
	internal unsafe static void aey(PositionBase* p) { Pos(p).ReadyEvent.WaitOne(); }
	internal unsafe static IDictionary aej(PositionBase* p) { PosObj o = Pos(p); return o.Busy ? null : o.Values; }

	// Env scope: the node also sees the definitions of this (child) scope; it must be computed again.
	internal unsafe static void aeq(PositionBase* p, Scope s)
	{
		PosObj o = Pos(p);
		if ((object)s == (object)o.EnvScope) return;
		if (o.Chain != null) {
			if (o.EnvScope != null) o.Chain.remove_env_scope(o.EnvScope);
			if (s != null) o.Chain.add_env_scope(s);
		}
		o.EnvScope = s;
		o.MarkDirty(o.Defs);
	}

	// Treated as ready: the node counts as up to date with the values it has; clearing it makes the
	// node compute again.
	internal unsafe static void afa(PositionBase* p, bool b)
	{
		PosObj o = Pos(p);
		if (b) {
			o.TreatedReady = true;
			o.Dirty = false;
			o.TreatedDeps = o.Chain != null ? o.Chain.TreatAsReadyDeps(null) : null;
			o.ReadyEvent.Set();
		} else if (o.TreatedReady) {
			o.TreatedReady = false;
			o.Dirty = true;
			o.ReadyEvent.Reset();
		}
	}

	internal unsafe static Position* mz(DepManager* dm, int scope, DSym sym, Position* p, ResolveMode mode)
	{
		PosObj q = Graph(dm).Find(scope, sym.Name, p == null ? null : Pos((PositionBase*)p), mode);
		return q == null ? null : q.Ptr;
	}

	internal unsafe static int nb(DepManager* dm, int scope, DSym sym, Position* p, ResolveMode mode)
	{
		Position* q = mz(dm, scope, sym, p, mode);
		return q != null && !afq((PositionBase*)q) ? 1 : 0;
	}

	// 1 turns dependency tracking off, 0 back on.
	internal unsafe static void np(DepManager* dm, int n) { Graph(dm).DepsEnabled = n == 0; }

	// Frees the removed positions and the handle map.
	internal unsafe static void zg(MapBase* m)
	{
		DepGraph g = Graph(m);
		foreach (IntPtr p in g.Handles.Values) FreeRoot((void*)p);
		foreach (IntPtr p in g.Removed) FreeRoot((void*)p);
		g.Handles.Clear();
		g.Removed.Clear();
		g.Nodes.Clear();
	}
}
