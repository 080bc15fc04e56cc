/*
 * Posts node status changes as window messages, either to each registered window handle or, when
 * none is registered, to the thread that created this object.
 */
using System;
using System.Collections;

using MCE = Engine.MCEngCallbacks;

namespace Engine {
	public class MCEngCallbacks {
		public MCEngCallbacks () {
		}
		
		public unsafe void OnNode(int h, NodeStatus s, int unused1, int unused2, int unused3) {
			int stat = Convert.ToInt32(s);

			if (m_hwnds.Count > 0) {

				foreach (int hwnd in m_hwnds) {
					Module1.PostMessageW(hwnd, 0x5f4, (uint)h, stat);
				}

			} else {
				Module1.PostThreadMessageW(m_threadId, 0x5f4, (uint)h, stat);
			}
		}

		public void OnBusy(bool b) {
			NodeStatus status = NodeStatus.ns_busy_false;
			if (b) {
				status = NodeStatus.ns_busy_true;
			}
			// Busy changes reuse the node message with handle 0.
			OnNode(0, status, 0, 0, 0);
		}

		public void Add (int hwnd) {
			// Duplicate handles are ignored, so each window gets one message per event.
			if (!m_hwnds.Contains(hwnd)) {
				m_hwnds.Add(hwnd);
			}
		}

		public void Remove (int hwnd) {
			if (m_hwnds.Contains(hwnd)) {
				m_hwnds.Remove(hwnd);
			}
		}

		private ArrayList m_hwnds = new ArrayList();
		private uint m_threadId = Module1.GetCurrentThreadId();
	}
}
