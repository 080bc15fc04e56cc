// Depman's constructor and the members that the façade calls or IDepman lists but depman.cs lacks.
using System;
using System.Collections;

namespace depman
{
	public partial class Depman
	{
		/// <summary>
		/// An empty graph; handle 0 stands for its start (AddAfter(0, ...) adds the first node). The
		/// queue starts without workers (StartWorkers) and with automatic calculation off.
		/// </summary>
		public unsafe Depman()
		{
			m_thread_context = new SharedThreadContext();
			m_node_order_mutex = new utl_mgd.SafeMutex("DepmanNodeOrder");
			m_message_queue = new utl_mgd.TaskQueue();
			m_notify = notify;
			m_queue_cb = queue_cb;
			m_interrupt_cb = interrupt_cb;
			m_node_callback = delegate { };
			m_queue = Module1.CreateNodeQueue(m_thread_context, m_message_queue, m_node_order_mutex);
			m_dm = (DepManager*)Module1.Root(new DepGraph(m_thread_context));
			m_nodes = (NodeArray*)m_dm;
			m_node_to_pos = (PositionMap*)m_dm;
		}

		private unsafe DepGraph Graph { get { return Module1.Graph(m_dm); } }

		private unsafe Position* GetPosition(int h)
		{
			IntPtr p;
			return h != 0 && Graph.Handles.TryGetValue(h, out p) ? (Position*)p : null;
		}

		private unsafe void SetHandle(Position* p, int h)
		{
			Graph.Handles[h] = (IntPtr)p;
		}

		private unsafe void Unload()
		{
			foreach (PosObj p in Graph.Nodes) {
				if (p.Chain != null) p.Chain.OnUnload();
			}
		}

		public virtual void BeginMove()
		{
			m_thread_context.ObtainMutex(false);
		}

		public virtual void EndMove()
		{
			m_thread_context.ReleaseMutex(false);
		}

		public virtual void MoveAfter(int h1, int h2, Scope s) { Move(h1, h2, s, false); }
		public virtual void MoveBefore(int h1, int h2, Scope s) { Move(h1, h2, s, true); }

		/// <summary>
		/// Moves node h2 next to h1 into scope s; it and every node that uses what it defines are out
		/// of date.
		/// </summary>
		private unsafe void Move(int h1, int h2, Scope s, bool before)
		{
			m_thread_context.ObtainMutex(false);
			try {
				PosObj p = Module1.Pos((PositionBase*)GetPosition(h2));
				Position* at = GetPosition(h1);
				int old = p.Ordinal;
				Graph.Insert(p, at == null ? null : Module1.Pos((PositionBase*)at), before);
				p.Scope = s;
				p.MarkDirty(p.Defs);
				Graph.Propagate(p, p.Defs, Math.Min(old, p.Ordinal));
			} finally {
				m_thread_context.ReleaseMutex(false);
			}
		}

		/// <summary>
		/// Marks node h out of date with its action kept: it is queued to compute again, and the
		/// nodes that use what it defines with it.
		/// </summary>
		public virtual unsafe void MarkDirty(int h)
		{
			m_thread_context.ObtainMutex(false);
			try {
				PosObj p = Module1.Pos((PositionBase*)GetPosition(h));
				p.MarkDirty(p.Defs);
			} finally {
				m_thread_context.ReleaseMutex(false);
			}
		}

		/// <summary>
		/// Takes node h out: the nodes after it that use what it defined are out of date.
		/// </summary>
		public virtual unsafe void Remove(int h)
		{
			m_thread_context.ObtainMutex(false);
			try {
				Position* ptr = GetPosition(h);
				PosObj p = Module1.Pos((PositionBase*)ptr);
				m_queue.Dequeue(ptr);
				Graph.Propagate(p, p.Defs, p.Ordinal + 1);
				p.Removed = true;
				p.CallbacksEnabled = false;
				p.ReadyEvent.Set();
				Graph.Nodes.Remove(p);
				Graph.Handles.Remove(h);
				Graph.Removed.Add((IntPtr)ptr);
				if (p.Chain != null) p.Chain.OnUnload();
			} finally {
				m_thread_context.ReleaseMutex(false);
			}
		}

		/// <summary>
		/// The nodes whose name resolves to the definition at h.
		/// </summary>
		public virtual unsafe IList GetDependents(string name, int h)
		{
			m_thread_context.ObtainMutex(false);
			try {
				PosObj p = Module1.Pos((PositionBase*)GetPosition(h));
				ArrayList l = new ArrayList();
				foreach (PosObj q in Graph.Nodes) {
					if (q.Chain != null && q.Chain.DependsOn(new string[] { name }) && Graph.Resolve(q, name, ScopingMode.NORMAL) == p) l.Add(q.Handle);
				}
				return l;
			} finally {
				m_thread_context.ReleaseMutex(false);
			}
		}

		/// <summary>
		/// The handles in node order.
		/// </summary>
		public virtual ICollection GetHandles()
		{
			m_thread_context.ObtainMutex(false);
			try {
				ArrayList l = new ArrayList();
				foreach (PosObj p in Graph.Nodes) l.Add(p.Handle);
				return l;
			} finally {
				m_thread_context.ReleaseMutex(false);
			}
		}

		public virtual void DumpNodes(string filename)
		{
			m_thread_context.ObtainMutex(false);
			try {
				Graph.Dump(filename);
			} finally {
				m_thread_context.ReleaseMutex(false);
			}
		}
	}
}
