// Types the façade and the native glue name that no file of the first commit holds.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace depman
{
	// Native-shaped handles: the façade keeps Position*, DepManager*, NodeArray* and PositionMap*;
	// each points to a block from Module1.@new whose first word is a GCHandle to the managed object
	// (Module1.Root / Module1.Obj).
	public struct Position { }
	internal struct PositionBase { }
	internal struct NodeLink { }
	internal struct DepManager { }
	internal struct NodeArray { }
	internal struct PositionMap { }
	internal struct MovingBuffer { }
	internal struct MapBase { }
	// Layouts that only Module1's native glue takes by pointer.
	internal struct ActionChain { }
	internal struct SDef { }
	internal struct qentry { }
	internal struct ck { }
	internal struct j { }
	internal struct ah { }
	internal struct gp { } internal struct gq { } internal struct gr { } internal struct gs { }
	internal struct gt { } internal struct gu { } internal struct gv { } internal struct gw { }
	internal struct gx { } internal struct gy { } internal struct gz { }
	internal struct WithOrderValueLock { }

	/// <summary>
	/// A naming scope; nodes see definitions in their own scope and its parents.
	/// </summary>
	public abstract class Scope
	{
		public abstract Scope Parent { get; }
		public abstract int Id { get; }
	}

	/// <summary>
	/// What an action returns: its result, the action that continues it (or null) and the new state.
	/// </summary>
	public struct ActionResult
	{
		public object result;
		public Action next;
		public object state;

		public ActionResult(Action n, object s)
		{
			result = null;
			next = n;
			state = s;
		}

		public Action GetNext() { return next; }
		public object GetResult() { return result; }
	}

	/// <summary>
	/// Times a node's computation; the dependency manager starts it when the node starts computing.
	/// </summary>
	public class NodeTimer
	{
		public readonly Stopwatch Watch = new Stopwatch();
		public virtual void Start() { Watch.Restart(); }
	}

	internal class DSym
	{
		public readonly string Name;
		public DSym(string name) { Name = name; }
	}

	internal struct CacheKey
	{
		public int Scope;
		public string Name;
	}

	public class DepException : Exception { }
	public class SafeAbortException : Exception { }
	public class DepNeededException : Exception { }

	internal enum DefinitionType { Define, Undefine }
	internal enum DependencyType { Dynamic, Static }
	internal enum MediatorMsgCode { SET_VALUE, ADD_CALLBACK, REMOVE_CALLBACK }
	internal enum MsgCode
	{
		MSG_APPEND_SYM, MSG_PREPEND_SYM, MSG_REMOVE_SYM, MSG_UPDATE_NONLEAF_NODES_SYN, MSG_NOTIFY_ACTIVE,
		MSG_SET_NUM_THREADS, MSG_INTERRUPT_THREAD, MSG_QUIT,
		// a worker is done with the position it was given
		MSG_DONE,
	}

	/// <summary>
	/// Message data: a number or a position.
	/// </summary>
	internal unsafe struct MsgData
	{
		public IntPtr Value;
		public static implicit operator MsgData(int n) { MsgData d; d.Value = (IntPtr)n; return d; }
		public static implicit operator MsgData(Position* p) { MsgData d; d.Value = (IntPtr)p; return d; }
		public static implicit operator int(MsgData d) { return (int)d.Value; }
		public static implicit operator Position*(MsgData d) { return (Position*)d.Value; }
	}

	internal unsafe struct Msg
	{
		public MsgCode Code;
		public MsgData Data1;
		public int Data2;
		public NQThreadData Sender;

		public Msg(MsgCode code, Position* p, int order, NQThreadData sender)
		{
			Code = code; Data1 = p; Data2 = order; Sender = sender;
		}

		public Msg(MsgCode code, MsgData data, NQThreadData sender)
		{
			Code = code; Data1 = data; Data2 = 0; Sender = sender;
		}
	}

	/// <summary>
	/// A thread of the node queue with its inbox.
	/// </summary>
	internal class NQThreadData
	{
		public readonly Thread Thread;
		public readonly utl_mgd.Mailbox<Msg> Inbox;
		public bool Aborted;

		public NQThreadData(Thread t, utl_mgd.Mailbox<Msg> inbox)
		{
			Thread = t;
			Inbox = inbox;
		}
	}

	/// <summary>
	/// The mutex that guards the node graph, shared by the façade, the queue and the workers, and
	/// the per-thread interrupt requests.
	/// </summary>
	internal class SharedThreadContext
	{
		public readonly utl_mgd.SafeMutex Mutex = new utl_mgd.SafeMutex("DepmanMutex");
		public bool CacheDeps;
		public Mcd.RuntimeOptions RuntimeOptions = new Mcd.RuntimeOptions();
		private readonly HashSet<int> m_interrupted = new HashSet<int>();

		public void ObtainMutex(bool b) { Mutex.WaitOne(); }
		public void ReleaseMutex(bool b) { Mutex.ReleaseMutex(); }

		/// <summary>
		/// Asks thread tid to stop its computation at its next CheckInterrupt.
		/// </summary>
		public void Abort(int tid)
		{
			lock (m_interrupted) m_interrupted.Add(tid);
		}

		public void CheckInterrupt()
		{
			lock (m_interrupted) {
				if (m_interrupted.Remove(Thread.CurrentThread.ManagedThreadId)) throw new SafeAbortException();
			}
		}
	}
}
