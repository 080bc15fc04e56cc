// DocumentLogger's other half: the opening of its log file, and the entries that front12 writes
// for the engine calls (edits, values), so the log replays in the script runner (032).
global using IMatrixValue = Mathcad.Automation.IMatrixValue;

using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Engine {
	public partial class DocumentLogger {

		/// <summary>The log file this logger writes.</summary>
		public string FileName { get { return m_file; } }

		/// <summary>
		/// Opens file for appending; while another writer still holds it, tries again a few times
		/// before the error goes to the caller.
		/// </summary>
		static StreamWriter TryAppend(string file) {
			for (int i = 0; ; i++) {
				try {
					return new StreamWriter(file, true);
				} catch (IOException) {
					if (i >= 10) throw;
					Thread.Sleep(50);
				}
			}
		}

		/// <summary>
		/// Moves the script cursor to where an edit at region h goes: onto h, past it when after
		/// is set; for h 0 to the end (after) or the start (before).
		/// </summary>
		public void LogCursor(int h, bool after) {
			OpenLog();
			try {
				if (h == 0) {
					OutputLine(after ? "go end" : "go first");
				} else {
					GoTo(h);
					if (after) OutputLine("go next");
				}
			} finally {
				CloseLog();
			}
		}

		/// <summary>
		/// Writes the command that made region hnew at the cursor ("add-after expr", with "and set"
		/// and the value when one is given); the cursor goes back onto hnew.
		/// </summary>
		public void LogAdded(string command, string expr, string valuespec, int hnew) {
			OpenLog();
			try {
				OutputLine(valuespec == null ? String.Format("{0} {1}", command, expr)
					: String.Format("{0} {1} and set \"{2}\"", command, expr, valuespec));
				OutputLine("go back");
				SetPosition(hnew);
				VerifyPosition(hnew);
			} finally {
				CloseLog();
			}
		}

		/// <summary>
		/// Writes the assertions of region fnode's value d, once for the same value; the result is
		/// asserted in its automation form.
		/// </summary>
		public void LogValue(int fnode, IDictionary d) {
			OpenLog();
			try {
				GoTo(fnode);
				Hashtable v = null;
				if (d != null) {
					v = new Hashtable(d);
					object r = v["%result"];
					if (r != null && !(r is MathcadAutomationPrivate.IValuePrivate)) v["%result"] = Mathcad.Automation.Value.Create(r);
				}
				if (OutputValueAssertion(fnode, v)) SetLastLogged(fnode);
			} finally {
				CloseLog();
			}
		}

		// Before anything is logged the script cursor is at the start, on the first region.
		void GoTo(int h) {
			if (m_position == -1) {
				ArrayList top = new ArrayList();
				((NodeMap)m_nodes).GetTopNodes(top);
				OutputLine("go first");
				m_position = (int)top[0];
			}
			NavigateTo(h);
		}
	}
}

/// <summary>
/// The document logger's settings, from the environment: DocumentLoggingDirectory turns logging on
/// and names the directory of the logs; DocumentLoggingNoOverwrite (nonzero: a log number whose
/// file exists is skipped); DocumentLoggingAssertions (0 values, 1 none, 2 only error or none);
/// DocumentLoggingMaxLevel, -MaxRows, -MaxCols, -MaxElements bound a matrix's assertions (0: no
/// bound).
/// </summary>
internal static partial class Module1
{
	static int Setting(string name)
	{
		int n;
		return int.TryParse(System.Environment.GetEnvironmentVariable(name), out n) ? n : 0;
	}

	public static string LogDirectory { get { return System.Environment.GetEnvironmentVariable("DocumentLoggingDirectory"); } }

	static readonly Hashtable s_log_directories = new Hashtable();

	/// <summary>The log directory as a native string, kept for the life of the process.</summary>
	public static unsafe char* io()
	{
		string d = LogDirectory ?? "";
		lock (s_log_directories) {
			object p = s_log_directories[d];
			if (p == null) s_log_directories[d] = p = Marshal.StringToHGlobalUni(d);
			return (char*)(IntPtr)p;
		}
	}

	public static int bs { get { return Setting("DocumentLoggingNoOverwrite"); } }
	public static int bu { get { return Setting("DocumentLoggingAssertions"); } }
	public static int cd { get { return Setting("DocumentLoggingMaxLevel"); } }
	public static int bz { get { return Setting("DocumentLoggingMaxRows"); } }
	public static int bw { get { return Setting("DocumentLoggingMaxCols"); } }
	public static int cb { get { return Setting("DocumentLoggingMaxElements"); } }
}
