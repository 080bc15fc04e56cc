using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Globalization;


namespace Engine.Misc {

	public class FileUtils {

		public static StreamReader StreamToPath(string path) {
			// The UTF-8 default applies only when no byte order mark is found; a mark in the file
			// selects its own encoding.
			return new StreamReader(path, Encoding.UTF8, true);
		}

		/*	Read a structured text file, possibly with #include directives.  The #include directives
			will read in other text files.  Each #include directive should appear alone on a line, since
			the entire line is removed from the output text.  For example, consider this test file,
			"mainTest.txt":

				A

				B
				#include "bodyTest.txt"
				C

			where "bodyTest.txt" contains:

				1
				2
				3

			The output file contains this:

				A

				B

				1
				2
				3

				C

			This method supports recursive includes.  The path in the include directive is resolved
			relative to the file containing the directive.  Include directives are followed even
			within files specified by other includes.  Circular includes appear to cause an infinite
			loop.
		*/
		public static void ReadExpanded(string path, TextWriter _out) {
			// The stacks stay synchronized: the top element of path_stack is the current file; the
			// top element of r_stack is the file's TextReader.

			Stack<StreamReader> r_stack = new Stack<StreamReader>();
			Stack<string> path_stack = new Stack<string>();
			Stack<bool> isReference_stack = new Stack<bool>();

			try {
				StreamReader r = StreamToPath(path);
				bool isReference = false;
				int nested_comments = 0;

				r_stack.Push(r);
				path_stack.Push(path);
				isReference_stack.Push(isReference);

				while (r != null) {
					string s = r.ReadLine();
					if (s != null) {

						// If this is a nested comment, keep track of depth to avoid processing #includes in a comment
						if ((s.IndexOf("/*") >= 0) && (s.Trim() == "/*"))
							nested_comments++;
						else if ((s.IndexOf("*/") >= 0) && (s.Trim() == "*/"))
							nested_comments--;
						else if (nested_comments == 0) {	// NOT in a comment, so process #includes

							// If this line starts with "#include " or "#reference ", or is a
							// "### BEGIN TEST CASE" line in a reference file, handle it in some special way:

							bool isReferenceFile;		// Local variable so referenced doesn't mess the top isReference
							// Any line not inside a comment is checked here, so directives inside
							// included and referenced files are expanded too.
							string fileToInclude = ProcessInclude(s, out isReferenceFile);
							if (fileToInclude != null) {
								// We found a #include or #reference directive.  Compute path of new file.  It is relative
								// to the file containing the include directive.
								string path_of_dir_of_top = Path.GetDirectoryName(path);
								// Here path is the file that holds the directive, so nested
								// includes resolve relative to their own file rather than to the
								// top file.
								string path_of_included = Path.Combine(path_of_dir_of_top, fileToInclude);

								// Pushing instead of recursing keeps the readers, paths and
								// reference flags in step. Each pop after end of file resumes the
								// including file on the line after its directive.
								r = StreamToPath(path_of_included);
								path = path_of_included;
								isReference = isReferenceFile;
								r_stack.Push(r);
								path_stack.Push(path);
								isReference_stack.Push(isReference);

								// if is reference file, read forward to ### END PREAMBLE ###.
								// Does not recurse, therefore, keeps things simple.

								if (isReference)
									SkipPast(r, "### END PREAMBLE ###");
							} else if (isReference && s.StartsWith("### BEGIN TEST CASE")) {
								// Inside a reference file, each test-case block is dropped, up to
								// and including its END line. If the END line is missing, the rest
								// of the file is dropped.
								SkipPast(r, "### END TEST CASE");
							} else {
								_out.WriteLine(s);
							}
						}

					} else {
						if (nested_comments > 0)
							throw new Exception(string.Format("End of file within comment."));

						// All three stacks are popped together so that the top entries still
						// describe the same file.
						r_stack.Pop();
						path_stack.Pop();
						isReference_stack.Pop();

						// The reader is disposed after it is popped, so the finally block only
						// disposes readers that are still open after an exception.
						r.Dispose();
						if (r_stack.Count > 0) {
							r = r_stack.Peek();
							path = path_stack.Peek();
							isReference = isReference_stack.Peek();
						} else {
							r = null;
							path = null;
							isReference = false;
						}
					}
				}
			} finally {
				// Close any remaining files, just to be safe.

				while (r_stack.Count > 0) {
					r_stack.Pop().Dispose();
				}
			}

		}


		/// <summary>
		/// Convenience overload that collects the expanded text in memory. Every line, including
		/// the last one, ends with a newline.
		/// </summary>
		public static string ReadExpanded(string path) {
			StringWriter fast_out = new StringWriter();
			FileUtils.ReadExpanded(path, fast_out);
			fast_out.Close();
			return fast_out.ToString();
		}


		private static string ProcessInclude(string line, out bool isReference) {

			int len = line.Length;
			int i = 0;
			for (; len > i; i++) {
				char c = line[i];
				if (c != ' ' && c != '\t') {
					// The string is not blank
					break;
				}
			}
			string trimmed_line = (i > 0) ? line.Substring(i) : line;
			// Only leading spaces and tabs are skipped. The rest of the line is not checked, so
			// "#includeX" also counts as a directive.
			if (trimmed_line.StartsWith("#include") || trimmed_line.StartsWith("#reference")) {
				isReference = trimmed_line.StartsWith("#reference");
				// The file name lies between the first and last double quote. For example,
				// #include "a.txt" gives a.txt. The check requires at least one character between
				// the quotes, so an empty name "" is rejected.
				int begin = trimmed_line.IndexOf('"');
				int end = trimmed_line.LastIndexOf('"');
				if (begin == -1 || end - begin < 2) {
					throw new Exception("bad #include directive");
				}

				return trimmed_line.Substring(begin + 1, end - begin - 1);
			} else {
				isReference = false;
				return null;
			}
		}


		/// <summary>
		/// Leaves the reader just after the first line that starts with seek, or at end of file if
		/// no such line exists.
		/// </summary>
		private static void SkipPast(StreamReader r, string seek) {
			string s = null;
			do {
				s = r.ReadLine();
			} while (s != null && !s.StartsWith(seek));
			// if s == null, we've encountered EOF.
			// if s.StartsWith(seek), we've stopped on the line with seek.
		}


		////////////////////////////////////////////////////////////
		// Characters Mapping Utils
		////////////////////////////////////////////////////////////

		public static string ContractUnicode(string str) {
			int len = str.Length;
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < len; i++) {
				char c = str[i];
				uint u = c;

				char ascii = '\0';
				char graek = '\0';
				string charName = null;


				// Plain ASCII passes through unchanged, including backslashes, so the output can
				// be ambiguous if the input already contains escape-like text.
				if (u < 128) {
					sb.Append(c);
				} else if (FileUtils.UnicodeToAscii(c, ref ascii)) {
					sb.AppendFormat("\\{0}", ascii);
				} else if (FileUtils.UnicodeToGreekShortcutKey(c, ref graek)) {
					sb.AppendFormat("\\g{0}", graek);
				} else if (FileUtils.LongUnicodeToShortcutKey(str, ref i, ref graek)) {
					sb.AppendFormat("\\{0}", graek);
				} else if (FileUtils.UnicodeToCharName(c, ref charName)) {
					sb.AppendFormat("\\&{0};", charName);
				} else {
					sb.AppendFormat("\\u{0:x4}", u);
				}
			}
			return sb.ToString();
		}

		public static string ExpandUnicode(string str) {
			StringBuilder _out = new StringBuilder();
			StringBuilder chunk = new StringBuilder();

			const int _CASUAL = 0;
			const int _ESCAPED = 1;
			const int _GREEK = 2;
			const int _UNICODE = 3;	// Reading a \u1234 unicode specification
			const int _NAMED_CHAR = 4;		// Reading a \&abc; named character

			int state = _CASUAL;
			int i = 0;
			while (i < str.Length) {
				char c = str[i];
				i++;

				char unicode = '\0';

				switch (state) {
				case _CASUAL: {
					switch (c) {
					case '\\':
						state = _ESCAPED;
						break;
					default:
						_out.Append(c);
						break;
					}
					break;
				}
				case _ESCAPED: {
					state = _CASUAL;

					// The table is checked before the switch, so mapping any of [ ] ( ) g & f t r
					// n u or a blank would hide that case below.
					if (FileUtils.AsciiToUnicode(c, ref unicode)) {
						_out.Append(unicode);
						break;
					}

					switch (c) {

					// "\" followed by blanks up to the end of the line is a line continuation
					case ' ':
					case '\t': {
						// A backslash followed only by blanks up to a newline is removed along
						// with that newline, where \r\n counts as one newline. Any other character
						// before the newline throws.
						int j = i;
						while (j < str.Length) {
							char cc = str[j];
							j++;
							if (cc == '\n') {
								break;
							} else if (cc == '\r') {
								if (j < str.Length && str[j] == '\n') {
									j++;
								}
								break;
							} else if (cc != ' ' && cc != '\t') {
								// "\a Hi\n" is illegal, only blankspace is allowed after "\"
								throw new Exception(string.Format("Bad escape sequence: {0}", 
									StringUtils.CharNames(
										str.Substring(i - 2, j - i + 2))));
							}
						}
						// If the string ends before a newline, j equals the length and the loop
						// ends.
						i = j; // j points after first case-(special)newline.
						break;
					}

					// "\" directly before a newline is a line continuation
					case '\n':
						// Backslash followed by a newline produces nothing, so the two lines are
						// joined.
						break;
					case '\r':
						if (i < str.Length && str[i] == '\n') {
							i++;
						}
						break;

					// Start and end markers for subscripts and superscripts
					case '[':
						_out.Append(s_Start_Subscript);
						break;
					case ']':
						_out.Append(s_End_Subscript);
						break;
					case '(':
						_out.Append(s_Start_Superscript);
						break;
					case ')':
						_out.Append(s_End_Superscript);
						break;

					case 'g':
						state = _GREEK;
						break;

					case '&':		// NAMED CHARACTER
					{
						state = _NAMED_CHAR;
						break;
					}

					case 'f': 		// form feed
						_out.Append('\f');
						break;

					case 't':
						_out.Append('\t');
						break;
					case 'r':
						_out.Append('\r');
						break;
					case 'n':
						_out.Append('\n');
						break;

					case 'u':
						state = _UNICODE;
						break;

					default:
						// An unknown escape is kept as it is, backslash included.
						_out.AppendFormat("\\{0}", c);
						break;
					}
					break;
				}
				case _GREEK: {
					state = _CASUAL;

					char greek = '\0';
					if (FileUtils.GreekShortcutKeyToUnicode(c, ref greek)) {
						_out.Append(greek);
						break;
					}

					// Unrecognized 'g' shortcut key, e.g. '\g*' where '*' has no Greek mapping
					i--;	// Pretend we didn't read 'c'
					_out.AppendFormat("\\g{0}", c);
					break;
				}
				case _UNICODE: {
					bool done = false;
					if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F')) {
						chunk.Append(c);
						if (chunk.Length == 4) {
							done = true;
						}
					} else {
						i--;
						_out.AppendFormat("\\u{0}", chunk);
						chunk.Length = 0;
						state = _CASUAL;
					}

					if (done) {
						// AllowHexSpecifier parses bare digits with no "0x" prefix. Four digits
						// always fit in a char.
						_out.Append((char) Int32.Parse(chunk.ToString(), System.Globalization.NumberStyles.AllowHexSpecifier));
						chunk.Length = 0;
						state = _CASUAL;
					}
					break;
				}
				case _NAMED_CHAR:
				{
					// A name uses only letters and underscores. Any other character ends it, and
					// only ';' completes it.
					if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c == '_')) {
						chunk.Append(c);
						break;
					}

					string name = chunk.ToString();
					chunk.Length = 0;		// reset for next chunk
					state = _CASUAL;

					if (c != ';') {		// require terminating semicolon
						// The terminating character is reread normally, so "\&alpha," stays
						// "\&alpha" followed by ",".
						i--;			// hit some bad char, end the name
						_out.AppendFormat("\\&{0}", name);
						break;
					}

					string unicode_str = null;
					if (FileUtils.CharNameToUnicodeString(name, ref unicode_str)) {
						_out.Append(unicode_str);
						break;
					}

					// Unrecognized named character
					_out.AppendFormat("\\&{0};", name);
					break;
				}
				}
			}

			return _out.ToString();
		}


		////////////////////////////////////////////////////////////
		//		Private Tables
		////////////////////////////////////////////////////////////

		private static void InitCharMappings() {
			// The table is a flat list of (ascii, unicode) pairs, so its length must be even. A
			// later pair overwrites an earlier one with the same key.
			int tableSize = s_CharMappings.Length;
			for (int i = 0; i < tableSize; i += 2) {
				char ascii_char = s_CharMappings[i];
				char unicode_char = s_CharMappings[i+1];
				s_UnicodeToAsciiTable[unicode_char] = ascii_char;
				s_AsciiToUnicodeTable[ascii_char] = unicode_char;
			}
		}

		public static bool UnicodeToAscii(char unicode, ref char ascii) {
			// Both tables are filled together on first use, so checking either count is enough.
			if (s_UnicodeToAsciiTable.Count == 0)
				FileUtils.InitCharMappings();
			if (s_UnicodeToAsciiTable.ContainsKey(unicode)) {
				ascii = s_UnicodeToAsciiTable[unicode];
				return true;
			}
			return false;
		}

		public static bool AsciiToUnicode(char ascii, ref char unicode) {
			if (s_AsciiToUnicodeTable.Count == 0)
				FileUtils.InitCharMappings();
			if (s_AsciiToUnicodeTable.ContainsKey(ascii)) {
				unicode = s_AsciiToUnicodeTable[ascii];
				return true;
			}
			return false;
		}


		////////////////////////////////////////////////////////////
		// Names Mapping from Named Character to Unicode Strings
		//		More generically, a string name
		////////////////////////////////////////////////////////////

		//	NOTE: A row may have a Greek shortcut key (col 1) and/or a
		//				shortcut key for its unicode string (col 2)
		private static void InitNamedCharMap() {
			int tableSize = s_NameMappings.Length;
			// Rows have four columns: Greek key, shortcut key, text, name. The table length must
			// be a multiple of 4.
			for (int i = 0; i < tableSize; i += 4) {
				string c1;
				string c2;
				string unicode_str;
				string name;

				c1 = s_NameMappings[i];
				c2 = s_NameMappings[i + 1];
				unicode_str = s_NameMappings[i + 2];
				name = s_NameMappings[i + 3];

				s_CharNameToUnicodeStringTable[name] = unicode_str;
				if (unicode_str.Length == 1) {
					// Only single-character texts can map back to a name. When two names share a
					// character, as ohm and Omega do with U+03A9, the later row wins.
					s_UnicodeToCharNameTable[unicode_str[0]] = name;
				}

				if (c2 != null) {
					if (c2.Length != 1) {
						throw new Exception(string.Format("Greek Name Table init failed for char \"{0}\": " +
						                                  "\"{1}\".Length != 1", name, c2));
					}
					char asciiShortcut = c2[0];

					// Entries are tried in table order by LongUnicodeToShortcutKey, and the first
					// one that matches is used.
					s_LongUnicodeToShortcutKeyTable.Add(new Pair<string, char>(unicode_str, asciiShortcut));
				}
				if (c1 != null) {
					if (c1.Length != 1) {
						throw new Exception("Greek Name Table init failed(2).");
					}
					char uppercaseAsciiShortcut = c1[0];
					// A Greek key must map to exactly one character, because both lookup tables
					// are keyed by a single char.
					if (unicode_str.Length != 1) {
						throw new Exception(string.Format("Greek Name Table init failed for char \"{0}\": " +
						                                  "\"{1}\".Length != 1", name, unicode_str));
					}
					char unicodeChar = unicode_str[0];

					s_GreekShortcutKeyToUnicodeTable[uppercaseAsciiShortcut] = unicodeChar;
					s_UnicodeToGreekShortcutKeyTable[unicodeChar] = uppercaseAsciiShortcut;
				}
			}
			// The flag is set only after every row is loaded, so a row that throws causes the next
			// call to try again from the start.
			s_bNamedCharMapInitialized = true;
		}


		public static bool CharNameToUnicodeString(string name, ref string unicode) {
			if (! s_bNamedCharMapInitialized)
				FileUtils.InitNamedCharMap();
			if (s_CharNameToUnicodeStringTable.ContainsKey(name)) {
				unicode = s_CharNameToUnicodeStringTable[name];
				return true;
			}
			return false;
		}

		public static bool UnicodeToCharName(char unicode, ref string charName) {
			if (! s_bNamedCharMapInitialized)
				FileUtils.InitNamedCharMap();
			if (s_UnicodeToCharNameTable.ContainsKey(unicode)) {
				charName = s_UnicodeToCharNameTable[unicode];
				return true;
			}
			return false;
		}

		public static bool GreekShortcutKeyToUnicode(char greekShortcut, ref char unicode) {
			if (! s_bNamedCharMapInitialized)
				FileUtils.InitNamedCharMap();
			if (s_GreekShortcutKeyToUnicodeTable.ContainsKey(greekShortcut)) {
				unicode = s_GreekShortcutKeyToUnicodeTable[greekShortcut];
				return true;
			}
			return false;
		}

		public static bool LongUnicodeToShortcutKey(string str, ref int pos, ref char shortcutKey) {
			if (! s_bNamedCharMapInitialized)
				FileUtils.InitNamedCharMap();

			bool found = false;
			// Iterate over all Pair<unicode_str, shortcut> and try to match unicode_str
			// to the current position in str
			foreach (Pair<string, char> p in s_LongUnicodeToShortcutKeyTable) {
				string unicode_str = p.First;
				char shortcut = p.Second;

				// Entries that would run past the end of str are skipped.
				if (str.Length >= pos + unicode_str.Length) {			// str[pos] is min index we can access
					bool match = false;
					for (int i = 0; i < unicode_str.Length; i++) {
						if (str[pos + i] != unicode_str[i]) {
							// Here match means a mismatch was found, so "! match" below is the
							// success case.
							match = true;
							break;
						}
					}
					if (! match) {
						//	Matched: move pos to the last char of unicode_str
						shortcutKey = shortcut;
						// pos is left on the last matched character so that the caller's i++ moves
						// past the whole sequence.
						pos = pos + (unicode_str.Length - 1);
						found = true;
						break;
					}
				}
			}

			return found;
		}

		public static bool UnicodeToGreekShortcutKey(char unicode, ref char greekShortcut) {
			if (! s_bNamedCharMapInitialized)
				FileUtils.InitNamedCharMap();
			if (s_UnicodeToGreekShortcutKeyTable.ContainsKey(unicode)) {
				greekShortcut = s_UnicodeToGreekShortcutKeyTable[unicode];
				return true;
			}
			return false;
		}

		// Some of these could have embedded newlines so we may need
		// to compute the line number from a position in the expanded string
		public static int ComputeLineNumber(string str, int pos) {
			string nearby_text;
			return FileUtils.ComputeLineNumber(str, pos, out nearby_text);
		}
		public static int ComputeLineNumber(string str, int pos, out string nearby_text) {
			string pointer_text;
			return FileUtils.ComputeLineNumber(str, pos, out nearby_text, out pointer_text);
		}
		public static int ComputeLineNumber(string str, int pos, out string nearby_text, out string pointer_text) {
			// Cumulative line of text ending at pos inclusive
			StringBuilder text_b = new StringBuilder();
			// Pointer (either a space or a '^') to reflect text

			StringBuilder pointer_b = new StringBuilder();

			int lineno = 1;
			int i = 0;
			// pos is clamped to 0 through str.Length instead of throwing.
			int stop = pos;

			if (stop < 0)
				stop = 0;
			if (stop > str.Length)    // no exception (interactive use)
				stop = str.Length;

			// This needs to be two loops so 'text_b' can gather characters
			// after 'pos'.
			for (; i != stop; i++) {
				char c = str[i];
				if (c == '\n') {
					lineno++;
					text_b.Length = 0;
					pointer_b.Length = 0;
				} else {
					pointer_b.Append(' ');
					text_b.Append(c);
				}
			}
			pointer_b.Append("^");

			// Continuation
			if (i < str.Length) {
				// The nearby text is then extended up to the end of the current line.
				for (; i < str.Length; i++) {
					char c = str[i];
					if (c == '\n' || c == '\r')
						break;
					text_b.Append(c);
				}
			}

			nearby_text = text_b.ToString();
			pointer_text = pointer_b.ToString();
			return lineno;
		}

		////////////////////////////////////////////////////////////
		// Char and Name Mapping Info
		////////////////////////////////////////////////////////////
		private static string s_Char_Alpha = "\u0391";
		private static string s_Char_alpha = "\u03B1";
		private static string s_Char_Beta = "\u0392";
		private static string s_Char_beta = "\u03B2";
		private static string s_Char_Gamma = "\u0393";
		private static string s_Char_gamma = "\u03B3";
		private static string s_Char_Delta = "\u0394";
		private static string s_Char_delta = "\u03B4";
		private static string s_Char_Epsilon = "\u0395";
		private static string s_Char_epsilon = "\u03B5";
		private static string s_Char_Zeta = "\u0396";
		private static string s_Char_zeta = "\u03B6";
		private static string s_Char_Eta = "\u0397";
		private static string s_Char_eta = "\u03B7";
		private static string s_Char_Theta = "\u0398";
		private static string s_Char_theta = "\u03B8";
		private static string s_Char_Iota = "\u0399";
		private static string s_Char_iota = "\u03B9";
		private static string s_Char_Kappa = "\u039A";
		private static string s_Char_kappa = "\u03BA";
		private static string s_Char_Lambda = "\u039B";
		private static string s_Char_lambda = "\u03BB";
		private static string s_Char_Mu = "\u039C";
		private static string s_Char_mu = "\u03BC";
		private static string s_Char_Nu = "\u039D";
		private static string s_Char_nu = "\u03BD";
		private static string s_Char_Xi = "\u039E";
		private static string s_Char_xi = "\u03BE";
		private static string s_Char_Omicron = "\u039F";
		private static string s_Char_omicron = "\u03BF";
		private static string s_Char_Pi = "\u03A0";
		private static string s_Char_pi = "\u03C0";
		private static string s_Char_Rho = "\u03A1";
		private static string s_Char_rho = "\u03C1";
		private static string s_Char_Sigma = "\u03A3";
		private static string s_Char_sigma = "\u03C3";
		private static string s_Char_Tau = "\u03A4";
		private static string s_Char_tau = "\u03C4";
		private static string s_Char_Upsilon = "\u03A5";
		private static string s_Char_upsilon = "\u03C5";
		private static string s_Char_Phi = "\u03A6";
		private static string s_Char_phi = "\u03C6";
		private static string s_Char_Chi = "\u03A7";
		private static string s_Char_chi = "\u03C7";
		private static string s_Char_Psi = "\u03A8";
		private static string s_Char_psi = "\u03C8";
		private static string s_Char_Omega = "\u03A9";
		private static string s_Char_omega = "\u03C9";

		private static string s_Char_phi_alt = "\u03D5";
		private static string s_Char_pi_alt = "\u03D6";
		private static string s_Char_sigma_alt = "\u03C2";
		private static string s_Char_theta_alt = "\u03D1";

		private static string s_Char_bottom = "\u22A5";
		private static string s_Char_ohm = "\u03A9";
		private static string s_Char_currency = "\u00A4";
		private static string s_Char_yen = "\u00A5";
		private static string s_Char_deg = "\u00B0";

		private static string s_Char_hbar = "\u210F";
		private static string s_Char_infinity = "\u221E";
		private static string s_Char_element_of = "\u2208";
		private static string s_Char_hooked_f = "\u0192";
		private static string s_Char_right_arrow = "\u2192";
		private static string s_Char_left_arrow = "\u2190";
		private static string s_Char_copyright = "\u00A9";
		private static string s_Char_trademark = "\u2122";
		private static string s_Char_registered = "\u00AE";

		private static string s_Char_DoubleStruckC		= "\u2102";
		private static string s_Char_DoubleStruckQ		= "\u211a";
		private static string s_Char_DoubleStruckR		= "\u211d";
		private static string s_Char_DoubleStruckZ		= "\u2124";

		/// <summary>
		/// Each marker is two characters, so these strings go through the multi-character shortcut
		/// table rather than the single-char tables.
		/// </summary>
		private static string s_Start_Subscript = "\u0086\u208A";
		private static string s_End_Subscript = "\u0087\u208A";
		private static string s_Start_Superscript = "\u0086\u207A";
		private static string s_End_Superscript = "\u0087\u207A";

		//	Map ASCII chars to their unicode counterpart
		private static char[] s_CharMappings = {
			'e', '\u2208',			// '∈'		element of
			'h', '\u210f',			// 'ℏ'		hbar
			'o', '\u00B0',			// '°'		degree
			'p', '\u03C0',			// 'π'		pi
			'w', '\u03C9',			// 'ω'		omega

			'A', '\u2200',			// '∀'		for all
			'C', '\u2102',			// 'ℂ'		complex, double struck C
			'E', '\u2203',			// '∃'		there exists
	 		'O', '\u2126',			// 'Ω'		ohm
			'Q', '\u211A',			// 'ℚ'		rationals, double struck Q
			'R', '\u211D',			// 'ℝ'		reals, double struck R
			'V', '\u2207',			// '∇'		nabla
			'Y', '\u00A5',			// '¥'		yen
			'Z', '\u2124',			// 'ℤ'		integers, double struck Z
			'$', '\u00A4',			// '¤'		currency
			'8', '\u221E',			// '∞'		infinity

			'#', '\u2260',			// '≠'		not-equals

			'<', '\u2264',			// '≤'		less-than equals
			'>', '\u2265',			// '≥'		greater-than equals

			'^', '\u2227',			// '∧'		logical and
			'v', '\u2228',			// '∨'		logical or

			'!', '\u00AC',			// '¬'		not

			'~', '\u2248',			// '≈'		approximately equal
			'=', '\u2261'			// '≡'		identical to
		};

		private static Dictionary<char, char> s_AsciiToUnicodeTable = new Dictionary<char, char>();
		private static Dictionary<char, char> s_UnicodeToAsciiTable = new Dictionary<char, char>();

		// Col 1: Greek shortcut key, Col 2: shortcut key for the unicode string, Col 3: greek or math char(s), Col 4: char name
		private static string[] s_NameMappings = {
			"a", null, s_Char_alpha,                 "alpha",
			"A", null, s_Char_Alpha,                 "Alpha",

			"b", null, s_Char_beta,                  "beta",
			"B", null, s_Char_Beta,                  "Beta",

			"c", null, s_Char_chi,                   "chi",
			"C", null, s_Char_Chi,                   "Chi",

			"d", null, s_Char_delta,                 "delta",
			"D", null, s_Char_Delta,                 "Delta",

			"e", null, s_Char_epsilon,               "epsilon",
			"E", null, s_Char_Epsilon,               "Epsilon",

			"f", null, s_Char_phi,                   "phi",
			"F", null, s_Char_Phi,                   "Phi",

			"g", null, s_Char_gamma,                 "gamma",
			"G", null, s_Char_Gamma,                 "Gamma",

			"h", null, s_Char_eta,                   "eta",
			"H", null, s_Char_Eta,                   "Eta",

			"i", null, s_Char_iota,                  "iota",
			"I", null, s_Char_Iota,                  "Iota",

			"j", null, s_Char_phi_alt,               "phi_alt",
			"J", null, s_Char_theta_alt,             "theta_alt",

			"k", null, s_Char_kappa,                 "kappa",
			"K", null, s_Char_Kappa,                 "Kappa",

			"l", null, s_Char_lambda,                "lambda",
			"L", null, s_Char_Lambda,                "Lambda",

			"m", null, s_Char_mu,                    "mu",
			"M", null, s_Char_Mu,                    "Mu",

			"n", null, s_Char_nu,                    "nu",
			"N", null, s_Char_Nu,                    "Nu",

			"o", null, s_Char_omicron,               "omicron",
			"O", null, s_Char_Omicron,               "Omicron",

			"p", null, s_Char_pi,                    "pi",
			"P", null, s_Char_Pi,                    "Pi",

			"q", null, s_Char_theta,                 "theta",
			"Q", null, s_Char_Theta,                 "Theta",

			"r", null, s_Char_rho,                   "rho",
			"R", null, s_Char_Rho,                   "Rho",

			"s", null, s_Char_sigma,                 "sigma",
			"S", null, s_Char_Sigma,                 "Sigma",

			"t", null, s_Char_tau,                   "tau",
			"T", null, s_Char_Tau,                   "Tau",

			"u", null, s_Char_upsilon,               "upsilon",
			"U", null, s_Char_Upsilon,               "Upsilon",

			"v", null, s_Char_pi_alt,                "pi_alt",
			"V", null, s_Char_sigma_alt,             "sigma_alt",

			"w", null, s_Char_omega,                 "omega",
			"W", null, s_Char_Omega,                 "Omega",

			"x", null, s_Char_xi,                    "xi",
			"X", null, s_Char_Xi,                    "Xi",

			"y", null, s_Char_psi,                   "psi",
			"Y", null, s_Char_Psi,                   "Psi",

			"z", null, s_Char_zeta,                  "zeta",
			"Z", null, s_Char_Zeta,                  "Zeta",

			null, null, s_Char_currency,              "currency",
			null, null, s_Char_ohm,                  "ohm",
			null, null, s_Char_yen,                  "yen",
			null, null, s_Char_deg,                  "deg",

			null, null, s_Char_infinity,             "infinity",
			null, null, s_Char_hbar,                 "hbar",
			null, null, s_Char_element_of,           "element_of",
			null, null, s_Char_bottom,               "bottom",

			null, null, s_Char_right_arrow,          "right_arrow",
			null, null, s_Char_left_arrow,           "left_arrow",

			null, null, s_Char_copyright,            "copyright",
			null, null, s_Char_trademark,            "trademark",
			null, null, s_Char_registered,           "registered",

			null, null, s_Char_hooked_f,             "hooked_f",

			null, null, s_Char_DoubleStruckC,      "DoubleStruckC",
			null, null, s_Char_DoubleStruckQ,      "DoubleStruckQ",
			null, null, s_Char_DoubleStruckR,      "DoubleStruckR",
			null, null, s_Char_DoubleStruckZ,      "DoubleStruckZ",


			null, "[", s_Start_Subscript,            "StartSubscript",
			null, "]", s_End_Subscript,              "EndSubscript",
			null, "(", s_Start_Superscript,          "StartSuperscript",
			null, ")", s_End_Superscript,            "EndSuperscript",


		};

		private static Dictionary<string, string> s_CharNameToUnicodeStringTable =
			new Dictionary<string, string>();
		private static Dictionary<char, string> s_UnicodeToCharNameTable =
			new Dictionary<char, string>();

		private static List<Pair<string, char>> s_LongUnicodeToShortcutKeyTable =
			new List<Pair<string, char>>();

		// Map to greek character underlying "Text math" greek shortcuts
		// E.g., "\gG" is bound to "Γ"
		// These mappings cross from unicode chars to ascii chars!
		private static Dictionary<char, char> s_GreekShortcutKeyToUnicodeTable =
			new Dictionary<char, char>();
		private static Dictionary<char, char> s_UnicodeToGreekShortcutKeyTable =
			new Dictionary<char, char>();

		private static bool s_bNamedCharMapInitialized = false;
	}
}
