// The node queue's constructor, its queue thread and its workers, which NodeQueueImp.cs talks to
// by message.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace depman
{
	internal partial class NodeQueueImp
	{
		// Positions waiting for a worker, in queue order (the native heap).
		private readonly List<IntPtr> m_pending = new List<IntPtr>();
		private bool m_last_uptodate = true;
		// The generation of the last enqueue this thread has seen.
		private int m_generation;

		public NodeQueueImp(SharedThreadContext tc, utl_mgd.TaskQueue c, utl_mgd.SafeMutex m)
		{
			m_thread_context = tc;
			m_callback_queue = c;
			m_node_order_mutex = m;
			m_available_workers = new Hashtable();
			m_busy_workers = new Hashtable();
			m_aborted_workers = new Hashtable();
			m_uptodate_mediator = new UpToDateMediatorImp(true, c);
			m_busy_mediator = new BooleanMediatorImp(false, c);
			m_queue_thread = StartThread(QueueLoop);
		}

		private NQThreadData StartThread(Action<NQThreadData> body)
		{
			NQThreadData d = null;
			Thread t = new Thread(() => { OnThreadInit(this, d); body(d); });
			d = new NQThreadData(t, new utl_mgd.Mailbox<Msg>());
			t.IsBackground = true;
			t.Start();
			return d;
		}

		private unsafe void QueueLoop(NQThreadData self)
		{
			while (true) {
				Msg m = self.Inbox.GetMessage();
				IntPtr p = m.Data1.Value;
				switch (m.Code) {
				case MsgCode.MSG_APPEND_SYM:
					if (!m_pending.Contains(p)) m_pending.Add(p);
					break;
				case MsgCode.MSG_PREPEND_SYM:
					m_pending.Remove(p);
					m_pending.Insert(0, p);
					break;
				case MsgCode.MSG_REMOVE_SYM:
					m_pending.Remove(p);
					m.Sender.Inbox.PutMessage(m);
					break;
				case MsgCode.MSG_SET_NUM_THREADS:
					SetWorkers(m.Data1);
					m.Sender.Inbox.PutMessage(m);
					break;
				case MsgCode.MSG_UPDATE_NONLEAF_NODES_SYN:
					// The enqueue has set the flag false already, so a true is posted again from here.
					m_generation = m.Data2;
					m_last_uptodate = false;
					break;
				case MsgCode.MSG_INTERRUPT_THREAD:
					m_thread_context.Abort(m.Data2);
					break;
				case MsgCode.MSG_DONE:
					MakeThreadAvailable(m.Sender);
					break;
				case MsgCode.MSG_QUIT:
					m.Sender.Inbox.PutMessage(m);
					return;
				}
				// Work goes out only under automatic calculation; SetAutoCalc posts NOTIFY_ACTIVE just
				// before it stores the flag.
				while ((m_autocalc || m.Code == MsgCode.MSG_NOTIFY_ACTIVE) && m_pending.Count > 0 && m_available_workers.Count > 0) {
					NQThreadData w = PopThreadData(m_available_workers);
					AddThreadData(m_busy_workers, w);
					w.Inbox.PutMessage(new Msg(MsgCode.MSG_APPEND_SYM, (Position*)m_pending[0], 0, self));
					m_pending.RemoveAt(0);
				}
				on_busy(m_busy_workers.Count > 0);
				CheckUptodate();
			}
		}

		private void SetWorkers(int n)
		{
			m_num_threads = n;
			int have = m_available_workers.Count + m_busy_workers.Count;
			for (; have < n; have++) {
				AddThreadData(m_available_workers, StartThread(WorkerLoop));
			}
			for (; have > n; have--) {
				AbortThread(PopThreadData(m_available_workers.Count > 0 ? m_available_workers : m_busy_workers));
			}
		}

		/// <summary>
		/// Computes the positions it is given; one that is still out of date (interrupted) goes back
		/// to the queue.
		/// </summary>
		private unsafe void WorkerLoop(NQThreadData self)
		{
			while (true) {
				Msg m = self.Inbox.GetMessage();
				if (m.Code == MsgCode.MSG_QUIT) return;
				if (PositionNative.Compute(m.Data1)) {
					m_queue_thread.Inbox.PutMessage(new Msg(MsgCode.MSG_APPEND_SYM, m.Data1, self));
				}
				m_queue_thread.Inbox.PutMessage(new Msg(MsgCode.MSG_DONE, 0, self));
			}
		}
	}
}
