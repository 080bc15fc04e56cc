/*
 * Reads Lisp-style expressions character by character from a PushbackReader: strings,
 * parenthesized lists built as PCons chains, and atoms that become numbers or interned symbols.
 * read skips white space and comments, then dispatches on the first character to read_string, to a
 * reader macro, or to read_symbol_or_number. Macros are found through a 256-entry flag array
 * backed by a dictionary. Symbols and strings may carry a {label} group and a :tag suffix, and
 * these go to the labeled intern function when one is supplied.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Engine
{
    public delegate Object InternFunction(String s);
    public delegate Object InternFunctionLabeled(String s, String labels, 
                                                 String tag);
    public delegate String TagFunction(String s);
    public delegate Object ReadFunction(Reader r, PushbackReader t, 
                                        TagFunction tf, int ch);

    public class ReaderException : Exception
    {
        public ReaderException(string msg) : base(msg)
        {
        }
    }

    [Serializable]
    public class Reader : IDisposable
    {
        // The function to use to intern symbols.
        InternFunction m_intern_func;

        // The function that constructs objects out of a symbol and a
        // tag, or null if we're not using the intern-less reading system.
        InternFunctionLabeled m_intern_func_labeled;

        // A table of readtable bits for reader macros.  We have this
        // table to avoid searches through the m_macro_table (which
        // is how we represent the reader table), and also because all
        // the characters we're ever going to care about are
        // ASCII. m_macro_places[c] is true if c is the starting
        // character of a macro.
        bool[] m_macro_places;

        // The reader table, a hash mapping characters to
        // readtable entries.
        Dictionary<int, ReaderMacro> m_macro_table;

        /// <summary>
        /// A ':' as the first character stays in the name, while a later one ends the name and
        /// starts the tag, so ':a' is a plain name and 'a:b' is the name a with tag b. A '{' after
        /// at least one character reads a label group, but one at the start throws. Non-terminating
        /// macro characters are kept in the name, and a terminating one is pushed back so the
        /// enclosing list reader sees it.
        /// </summary>
        private Object read_symbol_or_number(PushbackReader t,
                                             TagFunction tf)
        {
            // Read a symbol, a tag (frob:foo), or a number.
            int ch;
            string label = null;
            string tag = null;
            bool start = false;
            StringBuilder sb = new StringBuilder();

            do {
                ch = t.Read();
                // The cast maps end of input (-1) to 0xFFFF, which is not white space, so the
                // explicit -1 test is what stops the loop at end of input.
                UInt16 new_ch = (UInt16)ch;
                if (char.IsWhiteSpace((char)new_ch) || ch == -1)
                    break;

                // If we see a : anywhere but the first character, we 
                // are getting a tag.
                if (ch == ':') {
                    if (start) {
                        tag = read_tag(t, tf);
                        break;
                    }
                    start = true;
                } else if (ch == '{') {
                    if (tag == null && start == true) {
                        label = read_labels(t, tf);
                        continue;
                    } else {
                        throw new ReaderException("misplaced labels");
                    }
                } else {
                    start = true;
                }
                // m_macro_places is set only together with a dictionary entry, so the indexer
                // below is reached only for characters that have one.
                if (ch < 256 && m_macro_places[ch]) {
                    ReaderMacro m; 
                    if ((m = m_macro_table[ch]) != null && 
                        m.is_terminating) {
                        t.Unread(ch);
                        break;
                    }
                }
                sb.Append((char)new_ch);
            } while (true);

            string ss = sb.ToString();
            // Without a labeled intern function, any label and tag read above are dropped and the
            // text is treated as a plain symbol or number.
            if ((label != null || tag != null)
                && m_intern_func_labeled != null) {
                return m_intern_func_labeled(ss, label, tag);
            } else {
                // Numbers come back as parsed values (whole ones as int or long, others in the
                // invariant culture as double: 2.5, .5, 1e-3); anything else is interned, e.g.
                // "42" gives a number and "x42" a symbol.
                Object o = StringUtils.ParseInt(ss);
                double d;
                // The double parse is tried only when the text ends in a digit or '.', so text
                // such as 'NaN' or 'Infinity', which double.TryParse would accept, never takes
                // that path.
                if (o == null && ss.Length > 0 && (char.IsDigit(ss[ss.Length - 1]) || ss[ss.Length - 1] == '.')
                    && double.TryParse(ss, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
                    o = d;
                if (o != null) 
                    return o;
                else
                    return m_intern_func(ss);
            }
        }

        /// <summary>
        /// read has already consumed the opening quote. A backslash and the character after it are
        /// both kept verbatim rather than decoded, so an escaped quote stays in the text with its
        /// backslash and does not end the string.
        /// </summary>
        private Object read_string(PushbackReader t, TagFunction tf) 
        {
            int ch;
            string label = null, tag = null;
            StringBuilder sb = new StringBuilder();

            ch = t.Read();
            if (ch != '\"') {
                while (true) {
                    if (ch == -1)
                        throw new ReaderException("unterminated string");
                    if (ch == '\\') {
                        sb.Append('\\');
                        ch = t.Read();
                        if (ch == -1) {
                            throw new ReaderException("unterminated string");
                        }
                    }
                    sb.Append((char)ch);
                    ch = t.Read();
                    if (ch == '"') 
                        break;
                }
            }

            // A label group and then a tag, or a tag alone, may follow the closing quote directly;
            // any other character is pushed back.
            ch = t.Read();
            if (ch == '{') {
                label = read_labels(t, tf);
                ch = t.Read();
                if (ch == ':') {
                    tag = read_tag(t, tf);
                } else {
                    t.Unread(ch);
                }
            } else if (ch == ':') {
                tag = read_tag(t, tf);
            } else {
                t.Unread(ch);
            }

            if ((label != null || tag != null) && 
                m_intern_func_labeled != null) {
                // The quotes are restored so that the text passed here differs from that of a
                // symbol with the same spelling.
                return m_intern_func_labeled(
                    "\"" + sb.ToString() + "\"", label, tag);
            } else {
                return sb.ToString();
            }
        }

        /// <summary>
        /// Called after '{' has been read, this returns the group with both braces, e.g. '{ab}' for
        /// the input ab}, and '{}' when the group is empty. A space or end of input inside the
        /// group throws.
        /// </summary>
        private String read_labels(PushbackReader t, TagFunction tf) 
        {
            int ch;
            StringBuilder sb = new StringBuilder();

            sb.Append('{');
            ch = t.Read();
            if (ch != '}') {
                while (true) {
                    if (ch == -1) {
                        throw new ReaderException("unterminated label");
                    } else if (ch == ' ') {
                        throw new ReaderException("bad RL syntax: space "
                                                  + "in label");
                    }
                    sb.Append((char)ch);
                    ch = t.Read();
                    if (ch == '}') {
                        break;
                    }
                }
            }
            sb.Append((char)ch);
            return sb.ToString();
        }

        // Reads the tag that follows a ':' character, stopping at
        // white space, end of input or a terminating macro character.
        private String read_tag(PushbackReader t, TagFunction tf) 
        {
            StringBuilder sb = new StringBuilder();

            // White space directly after ':' is consumed and yields an empty tag, as does end of
            // input. A terminating macro character is pushed back, whereas the white space that
            // ends a tag is consumed.
            int ch = t.Read();
            UInt16 new_ch = (UInt16)ch;
            if (!char.IsWhiteSpace((char)new_ch)) {
                while (true) {
                    if (ch == -1) {
                        break;
                    }
                    if (ch < 256 && m_macro_places[ch]) {
                        ReaderMacro m; 
                        if ((m = m_macro_table[ch]) != null && 
                            m.is_terminating) {
                            t.Unread(ch);
                            break;
                        }
                    }

                    sb.Append((char)new_ch);
                    ch = t.Read();
                    new_ch = (UInt16)ch;
                    if (char.IsWhiteSpace((char)new_ch))
                        break;
                }
            }
            string ss = sb.ToString();
            if (tf != null) {
                return tf(ss);
            } else {
                return ss;
            }
        }

        /// <summary>
        /// '(' is wired to read_list, and ')' gets a terminating macro with no function, so ')'
        /// ends atoms and tags while a stray ')' seen by read throws.
        /// </summary>
        public Reader(InternFunction f,
                      InternFunctionLabeled lf)
        {
            m_intern_func = f;
            m_intern_func_labeled = lf;

            m_macro_places = new bool[256];
            m_macro_table = new Dictionary<int, ReaderMacro>();

            ReaderMacro rm;

            // Call instance methods directly.
            rm = new ReaderMacro(new ReadFunction(this.read_list), 
                                 true);
            m_macro_places['('] = true;
            m_macro_table.Add((int)'(', rm);

            rm = new ReaderMacro(null, true);
            m_macro_places[')'] = true;
            m_macro_table.Add((int)')', rm);
        }

        protected virtual void Dispose(bool x) {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void add_reader_macro(int ch, ReadFunction f,
            bool is_terminating)
        {
            add_reader_macro(ch, new ReaderMacro(f, is_terminating));
        }

        /// <summary>
        /// Only characters 0 to 255 fit the flag array. Dictionary.Add throws ArgumentException for
        /// a character that is already registered, including '(' and ')', so existing macros cannot
        /// be replaced this way.
        /// </summary>
        public void add_reader_macro(int ch, ReaderMacro m)
        {
            if (ch >= 0 && ch < 256) {
                m_macro_places[ch] = true;
                m_macro_table.Add(ch, m);
            } else {
                throw new ReaderException("bad reader macro index");
            }
        }

        /// <summary>
        /// Returns null at end of input, which is also what read_list gives for an empty list '()'.
        /// </summary>
        public Object read(PushbackReader t, TagFunction tf)
        {
            int ch = eat_white(t);

            if (ch == -1)
                return null;

            if (ch == '\"') {
                return read_string(t, tf);
            } else if (ch < 256 && m_macro_places[ch]) {
                ReaderMacro m;
                m = m_macro_table[ch];
                if (m.function == null)
                    throw new ReaderException("unexpected '" + (char)ch + "'");
                return m.function(this, t, tf, ch);
            } else {
                t.Unread(ch);
                return read_symbol_or_number(t, tf);
            }
        }

        // Read characters until the first non-white one, and skip
        // semicolon to end-of-line comments.
        public int eat_white(PushbackReader t)
        {
            // A ';' comment is skipped through its newline and the loop then reads on, so runs of
            // comment lines and blank lines are all skipped.
            int ch = t.Read();

            while (true) {
                if (Char.IsWhiteSpace((char)ch) || (ch == ';')) {
                    if (ch == ';') {
                        do {
                            if (ch == -1)
                                break;
                            ch = t.Read();
                        } while (ch != '\n');
                    }
                } else {
                    break;
                }

                ch = t.Read();
            }
            return ch;
        }

        // '(' has been read, read until ')'.
        public Object read_list(Reader r, PushbackReader t, 
                                TagFunction tf, int ch)
        {
            // Elements are prepended and the chain is reversed once at the end, which keeps the
            // build linear; the input (a b c) therefore comes back in order as a, b, c. Each
            // element is read through r, the reader the macro was called with, so nested lists
            // recurse through read.
            PCons rev = null;

            do {
                int v = r.eat_white(t);
                if (v == ')')
                    break;
                if (v == -1)
                    throw new ReaderException("unterminated list");

                // The character peeked at to test for ')' is pushed back so that read starts with
                // it.
                t.Unread(v);
                object o = r.read(t, tf);
                rev = new PCons(o, rev);
            } while (true);
            
            return PCons.nreverse(rev);
        }
    }

    [Serializable]
    public class ReaderMacro
    {
        /// <summary>
        /// A null function marks a character that may only end an atom or a list and cannot start
        /// an expression.
        /// </summary>
        public ReadFunction function;
        /// <summary>
        /// Terminating characters end a symbol or tag being read, while non-terminating ones are
        /// kept inside it.
        /// </summary>
        public bool is_terminating;

        public ReaderMacro(ReadFunction f,
                           bool t)
        {
            function = f;
            is_terminating = t;
        }
    }
}
