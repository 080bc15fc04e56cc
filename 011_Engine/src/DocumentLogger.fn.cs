/*
 * Writes navigation commands and value assertions as text lines to a numbered log file that each
 * instance reserves when it is constructed. OpenLog and CloseLog bracket the writing and may nest.
 * An instance mutex is held from the outermost open until the matching close. NavigateTo and
 * VerifyPosition turn node moves into go and assert cursor lines using the stored position, and
 * OutputValueAssertion and EmitAssertions turn result values into assertion lines.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Debug = System.Diagnostics.Debug;
using Engine.Misc;

namespace Engine {
	public partial class DocumentLogger {

		/// <summary>
		/// The file is created here, before any OpenLog. A position of -1 means no current node
		/// yet.
		/// </summary>
		public DocumentLogger(object nds) {

			m_nodes = nds;
			m_position = -1;
			m_assertion_count = 0;
			m_last_logged_output = -1;
			m_initialized = false;
			m_mutex = new utl_mgd.SafeMutex("doclog mutex");

			m_file = NewLogfileName();
		}

		// user-visible open log / close log

		public void OpenLog() {
			// Only the outermost call keeps the mutex. Nested calls bump the count and release
			// their extra acquisition at once, while the first call holds it until CloseLog brings
			// the count back to zero.
			m_mutex.WaitOne();
			if (m_open_count++ > 0) {
				m_mutex.ReleaseMutex();
			} else {

				StreamWriter tmp = TryAppend(m_file);
				m_writer = tmp;

				// The header is written only on the first open of this instance, so later opens
				// append without it.
				if (!m_initialized) {
					tmp.Write("mode auto-eval False\r\n\r\n");
					m_initialized = true;
				}
			}
		}

		public void CloseLog() {
			// Inner closes only decrement the count; the outermost close drops the writer and
			// releases the mutex taken by the first OpenLog.
			if (--m_open_count <= 0) {
				if (m_initialized && m_writer != null) {
					m_writer.Close();
				}
				m_writer = null;
				m_mutex.ReleaseMutex();
			}
		}
		
		/// <summary>
		/// One character above 127 sends the whole string through ContractUnicode; pure ASCII comes
		/// back unchanged.
		/// </summary>
		public string FixupForOutput(string s) {
			int i;

			for (i = 0; i < s.Length; i++) {
				if (s[i] > 127) {
					return FileUtils.ContractUnicode(s);
				}
			}
			return s;
		}



		// output-to-log facilities

		public void Output(string s) {
			
			// Any write clears the marker, so OutputValueAssertion will log the same node again.
			m_last_logged_output = -1;			

			int i;
			string t = s;
			
			for (i = 0; i < s.Length; i++) {
				if (s[i] > 127) {
					t = FileUtils.ContractUnicode(s);
					break;
				}
			}
			
			m_writer.Write(t);
		}


		public void OutputLine(string s) {
			
			m_last_logged_output = -1;			

			int i;
			string t = s;

			for (i = 0; i < s.Length; i++) {
				if (s[i] > 127) {
					t = FileUtils.ContractUnicode(s);
					break;
				}
			}
			
			m_writer.Write(t);
			m_writer.Write ("\r\n");
		}
		
		private static int s_logfile_count = 0;
		private static utl_mgd.SafeMutex s_global_mutex = new utl_mgd.SafeMutex("doclog global mutex", 0);
		
		private static unsafe string NewLogfileName() {
			
			string logfile;
			FileStream fs = null;
			
			s_global_mutex.WaitOne();
			try {
				
				string logdir = new string(Module1.io());
				int i;

				// Tries DocumentLog0.test, DocumentLog1.test and so on under the directory built
				// from Module1.io(). When Module1.bs is non-zero an existing file is skipped;
				// otherwise File.Create truncates it. A create that throws moves on to the next
				// index, and the shared counter keeps advancing across instances.
				for (; ;) {

					i = s_logfile_count++;

					logfile = "DocumentLog" + i + ".test";
					logfile = Path.Combine(logdir, logfile);

					if (Module1.bs != 0) {

						if (File.Exists(logfile)) {
							continue;
						}
					}

					try {
						fs = File.Create(logfile);
						if (fs != null) {
							fs.Close();
							return logfile;
						}
					} catch (Exception) {
					}
				}

			} finally {
				s_global_mutex.ReleaseMutex();
			}
		}

		public void VerifyPosition(int h) {
			if (h != -1) {
				// The first pass walks the path from its last component to its first, asserting
				// each child number and going up where a parent exists. The second pass walks it
				// forward, going down with go child and a go next for non-zero indices.
				List<PathComponent> path = NodeNavigation.NodePath (m_nodes, h);
				path.Reverse();

				foreach (PathComponent comp in path) {

					Output("assert cursor = " + comp.child_no + "\r\n");

					if (comp.parent != -1) {
						Output("go up\r\n");
					}
				}
	
				path.Reverse();

				foreach (PathComponent comp in path) {

					if (comp.parent != -1) {
	
						Output("go child\r\n");

						int ix = comp.child_no;
						if (ix != 0) {
							Output("go next " + ix + "\r\n");
						}
					}
				}
			}
		}

		public void NavigateTo(int h) {
			// Steps with a zero count are skipped. A count of 1 is written with no number, so the
			// output reads go up but go next 3.
			List<DCount> directions = NodeNavigation.NavigateTo(m_nodes, m_position, h);
			int count;

			foreach (DCount dc in directions) {

				count = dc.count;
				if (count > 0) {
					switch (dc.direction) {
						case Direction.up:		Output("go up");	break;
						case Direction.child:	Output("go child");	break;
						case Direction.next:	Output("go next");	break;
						case Direction.back:	Output("go back");	break;
					}
					if (count > 1) {
						Output(" " + count);
					}
					Output ("\r\n");
				}
			}

			m_position = h;
		}

		public int SetPosition(int h) {
			m_position = h;
			return h;
		}

		public int GetPosition() {
			return m_position;
		}

		
		
		public void SetLastLogged(int fnode) {
			m_last_logged_output = fnode;
		}

		public bool OutputValueAssertion(int fnode, object v) {
			// Returns false only when this node was marked by SetLastLogged and nothing has been
			// written since. Every other path writes a line and returns true.
			if (m_last_logged_output == fnode) {
				return false;
			}

			if (Module1.bu != 1) {
				OutputLine("wait .");
			}
		
			// A value that is not a dictionary is logged as bad. A dictionary is checked for
			// %errors before %result, so an error entry wins when both are present.
			IDictionary d = v as IDictionary;
			string msg;
			
			if (d == null) {
				if (v == null) {
					msg = "null";
				} else {
					msg =  v.ToString();
				}
				OutputLine("# LOG NOTE: bad value: " + msg);
				return true;
			}
			
			object lerr = d["%errors"];
	
			if (lerr != null) {

				IList l = lerr as IList;
	
				// Only the first list entry is used. Module1.bu chooses an errmsg check, an errmsg
				// key with errloc, or no line; other contents get the unknown-format note.
				if (l != null && l.Count > 0) {

					Mpl.Run.AppException err = l[0] as Mpl.Run.AppException;

					if (err != null) {
						if (Module1.bu == 2) {

							OutputLine("assert errmsg . != \"NO_ERROR\"");

						} else if (Module1.bu == 0) {

							LogErrMsg (err.Message);
							OutputLine("assert errloc . = " + err.Argument);
						}
						return true;
					}
				}	

				OutputLine("# LOG NOTE: unknown error format");
				return true;
			}
			
			object r = d["%result"];
			if (r == null) {
				OutputLine("# LOG NOTE: no %errors or %result found");
				return true;
			}

			if (Module1.bu == 2) {
				OutputLine("assert errmsg . = \"NO_ERROR\"");
			} else if (Module1.bu == 0)  {
				EmitAssertions(new AssertionContext(0), r);
			}

			return true;
		}

		public void LogErrMsg (string msg) {
			// Text from the first tab on is dropped from the asserted key and kept in a note, so a
			// message of Bad, tab, arg asserts key= "Bad".
			int ix = msg.IndexOf((char)('\t'));
			if (ix != -1) {
				OutputLine(String.Format("# LOG NOTE: original message: {0}", msg));
				msg = msg.Substring(0, ix);
			}
			OutputLine(String.Format("assert errmsg . key= \"{0}\"", msg));
		}

		public void LogSetVariable (string name, object v) {
			double d;
			
			try {
				d = Convert.ToDouble(v);
				OutputLine(String.Format("init-for-worksheet {0} {1}", name, d));
			} catch (Exception) {
			}
		}
		
		/// <summary>
		/// loc records element indices. The root is "." at level 0, element (1,2) becomes .@1,2 at
		/// level 1, and its element (0,0) becomes .@1,2|0,0 at level 2.
		/// </summary>
		public struct AssertionContext {
			public AssertionContext(ValueType parent, int i, int j) {
				level = ((AssertionContext)(Object)parent).level + 1;
				loc = String.Format("{0}{1}{2},{3}", ((AssertionContext)(Object)parent).loc, level == 1 ? "@" : "|", i, j);
			}
			public AssertionContext(int a) {
				loc = ".";
				level = 0;
			}
			public string loc;
			public uint level;
		}
		
		public void EmitAssertions(ValueType context, object obj) {

			MathcadAutomationPrivate.IValuePrivate v = obj as MathcadAutomationPrivate.IValuePrivate;
			if (v == null) {
				OutputLine(String.Format("## LOG NOTE: unknown value: {0}", obj.ToString()));
				return;
			}

			Mathcad.Automation.Value vv = v as Mathcad.Automation.Value;

			if (vv != null && vv.Core is Mcd.UnitSystem) {
				Output(String.Format("## LOG NOTE: {0}: ", ((AssertionContext)(Object)context).loc));
				OutputLine(String.Format("No XML for value: {0}", v.ToString()));
				return;
			}

			IMatrixValue m = v as IMatrixValue;

			if (m != null) {

				// Each limit applies only when its Module1 field is non-zero. The depth limit
				// stops this matrix entirely.
				if (Module1.cd != 0 && ((AssertionContext)(Object)context).level > Module1.cd) {				
					string msg = String.Format("## {0} {1} exceeded", "DocumentLoggingMaxLevel", Module1.cd);
					OutputLine(msg);
					return;
				}

				uint count = 0;
				string count_msg;

				for (int i = 0; i < m.Rows; i++) {

					if (Module1.bz != 0 && (i + 1) > Module1.bz) {
						string max_rows_msg = String.Format("## {0} {1} exceeded", "DocumentLoggingMaxRows", Module1.bz);
						OutputLine(max_rows_msg);
						break;
					}

					for (int j = 0; j < m.Cols; j++) {

						// This break ends only the current row, so the columns note can appear
						// once per row.
						if (Module1.bw != 0 && (j + 1) > Module1.bw) {
							string max_cols_msg = String.Format("## {0} {1} exceeded", "DocumentLoggingMaxCols", Module1.bw);
							OutputLine(max_cols_msg);
							break;
						}

						// count is local, so the element limit applies to each matrix separately.
						// For example, with a limit of 4 on a 3 by 3 matrix, the fifth element
						// writes the note and ends the matrix.
						count += 1;
						if (Module1.cb != 0 && count > Module1.cb) {
							count_msg = String.Format("## {0} {1} exceeded", "DocumentLoggingMaxElements", Module1.cb);
							OutputLine(count_msg);
							return;
						}

						AssertionContext newcontext = new AssertionContext(context, i, j);
						EmitAssertions(newcontext, m.GetElement(i, j));
					}
				}

			} else {
				// not being a matrix, we should be a scalar or a range variable

				try {

					// The number is shared by the whole logger. If XML or output throws, the
					// element is dropped silently after the number was already used.
					int assertion_number = ++m_assertion_count;
					OutputLine(String.Format("## assertion {0}", assertion_number));
					OutputLine(String.Format("assert value {0} xml= {1}", ((AssertionContext)(Object)context).loc, v.XML(true)));

				} catch (Exception) {
				}
			}
		}

		private string m_file;
		private StreamWriter m_writer;
		private int m_position;
		private int m_assertion_count;
		private int m_last_logged_output;
		private int m_open_count;
		private object m_nodes;
		private bool m_initialized;

		private utl_mgd.SafeMutex m_mutex;
	}
}
