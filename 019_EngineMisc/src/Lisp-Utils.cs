/*
 * Scans Lisp-style text by character position. findExpressionStart skips whitespace and ';'
 * comments, then skipList, skipAtom and skipString move an index past one list, atom or quoted
 * string, honouring backslash escapes. scanExpression, scanExpressions and the line scanners build
 * on these to return whole expressions, either all of them or only those starting on one line;
 * partitionExpressionLine records positions in a LinePartition instead of copies. Most scanners
 * report an unfinished expression by returning false, while a misplaced starting character goes to
 * badSyntax, which throws. PrettyString lays out one expression with indentation keyed to its
 * operator name, and SelfTest drives all of this from arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SS = System.Text.RegularExpressions.Regex;

namespace Engine.Misc {
  public class LispUtils {

    /// <summary>
    /// Turns on Dbg tracing for every scanner at once; SelfTest flips it with -d, and because it is
    /// static the change lasts for later calls.
    /// </summary>
    private static bool s_Debug = false;

    private static string s_LispWhitepaceChars = " \t\u000C\n\r";
    /// <summary>
    /// The horizontal and vertical subsets let the line scanners skip spaces and tabs but stop at a
    /// line feed, carriage return or form feed.
    /// </summary>
    private static string s_LispHorizontalWhitespaceChars = " \t";
    private static string s_LispVerticalWhitespaceChars = "\u000C\n\r";
    /// <summary>
    /// Any of these ends an atom, so in a(b the atom is just a; a backslash before one keeps it
    /// inside the atom.
    /// </summary>
    private static string s_LispBreakChars = " \t\u000C\n\r()\";";
    private static char s_EscapeChar = '\\';
    private static char s_OpenParen = '(';
    private static char s_CloseParen = ')';
    private static char s_StringQuote = '"';
    private static char s_CommentChar = ';';
    /// <summary>
    /// Separators at which IdentifierName cuts an operator name.
    /// </summary>
    private static char[] s_SymbolSeps = "{:".ToCharArray();

    /// <summary>
    /// Prints the message with the position, the line number and that line's text, then always
    /// throws, so code after a call to it never runs.
    /// </summary>
    public static void badSyntax(string msg, string str, int pos)
    {
      string line;
      int lineNumber = FileUtils.ComputeLineNumber(str, pos, out line);
      Console.WriteLine("Bad syntax ({0}) @ pos={1} line={2}\n Context (line {2}): {3}", msg, pos, lineNumber, line);
      throw new Exception("bad_syntax");
    }

    private static void Dbg(string str) { if (s_Debug) { Console.WriteLine(str); } }

    /// <summary>
    /// On success startPos moves to the first character of the next expression and endPos is set
    /// just past its end; on failure startPos keeps its value and endPos equals it. For "  (a b) c"
    /// from 0 the result is startPos=2, endPos=7.
    /// </summary>
    public static bool scanExpression(string str, ref int startPos, out int endPos) {
      int cursor = startPos;
      endPos = startPos;
      if (!findExpressionStart(str, ref cursor)) { return false; }
      int te = cursor;
      if (!skipExpression(str, ref te)) {
        return false;
      } else {
        startPos = cursor;
        endPos = te;
        return true;
      }
    }

    /// <summary>
    /// The first non-blank character picks list or atom; a quoted string is handled as an atom.
    /// </summary>
    public static bool skipExpression(string str, ref int startPos)
    {
      Dbg("str="+str+" startPos="+startPos);
      if (!findExpressionStart(str, ref startPos)) {
        Dbg("skipExpression found no start.");
        return false;
      }
      if (str[startPos].Equals(s_OpenParen)) { return skipList(str, ref startPos); }
      return skipAtom(str, ref startPos);
    }

    /// <summary>
    /// Counts paren depth from the opening paren and stops when it returns to zero, leaving
    /// startPos just past the matching close paren; for "(a (b) c)" the depth goes 1, 2, 1, 0 and
    /// startPos becomes 9. Parens inside strings, comments or after a backslash are not counted,
    /// and reaching the end of the text returns false.
    /// </summary>
    public static bool skipList(string str, ref int startPos)
    {
      bool ignore_next = false;
      int bpos = startPos;
      int level = 0;
      Dbg("skipList entered, level=0, pos="+startPos);
      if (!findExpressionStart(str, ref bpos)) {
        Dbg("skipList found no start.");
        return false;
      }
      if (!str[bpos].Equals(s_OpenParen)) { Dbg("str="+str+" pos="+bpos+" ch="+str[bpos]); badSyntax("missing open paren at start of skipList", str, bpos); }
      level++;
      bpos++;
      while (bpos < str.Length) {
        char ch = str[bpos];
        Dbg("pos="+bpos+" ch="+ch+" level="+level);
        if (ignore_next) { ignore_next = false; }
        else if (ch.Equals(s_EscapeChar)) { ignore_next = true; }
        else if (ch.Equals(s_CommentChar)) {
          // A comment with no newline after it runs to the end of the text, so the list cannot
          // close.
          if (!skipLine(str, ref bpos)) { break; }
          Dbg("stringList skipped comment; pos="+bpos+" str[pos]="+(bpos < str.Length ? str[bpos].ToString() : "")+" level="+level);
          // skipLine left bpos just past the newline; stepping back cancels the increment at the
          // bottom of the loop so no character is skipped.
          bpos--;
        }
        else if (ch.Equals(s_StringQuote)) {
          if (!skipString(str, ref bpos)) { break; }
          Dbg("stringList skipped string; pos="+bpos+" str[pos]="+(bpos < str.Length ? str[bpos].ToString() : "")+" level="+level);
          // Same step back as for comments: skipString left bpos just past the closing quote.
          bpos--;
        }
        else if (ch.Equals(s_OpenParen))  { level++;}
        else if (ch.Equals(s_CloseParen)) { level--; if (level == 0) { startPos = bpos+1; Dbg("Leaving skipList @ "+startPos); return true; } }
        bpos++;
      }
      Dbg("Leaving failing skipList @ "+bpos+"/"+str.Length);
      return false;
    }

    /// <summary>
    /// Moves startPos to the first break character after the atom, or to the end of the text. For
    /// "foo) x" from 0 startPos becomes 3, on the close paren, which is left for the enclosing
    /// list.
    /// </summary>
    public static bool skipAtom(string str, ref int startPos)
    {
      bool ignore_next = false;
      int bpos = startPos;
      Dbg("skipAtom entered, pos="+startPos);
      if (!findExpressionStart(str, ref bpos)) {
        Dbg("skipAtom found no start.");
        return false;
      }
      if (str[bpos] == s_StringQuote) {
        if (!skipString(str, ref bpos)) { return false; }
        startPos = bpos;
        Dbg("Leaving skipAtom after string @ "+startPos);
        return true;
      }
      // A break character here, such as a stray close paren, is a syntax error rather than an
      // empty atom.
      if (s_LispBreakChars.IndexOf(str[bpos]) >= 0) { Dbg("str="+str+" pos="+bpos+" ch="+str[bpos]); badSyntax("skipAtom found no start of atom", str, bpos); }
      while (bpos < str.Length) {
        char ch = str[bpos];
        if (ignore_next) { ignore_next = false; }
        else if (ch.Equals(s_EscapeChar)) { ignore_next = true; }
        else if (s_LispBreakChars.IndexOf(ch) >= 0) { startPos = bpos; Dbg("Leaving skipAtom @ "+startPos); return true; }
        bpos++;
      }
      // Reaching the end of the text is accepted only if it did not end on a lone backslash.
      if (!ignore_next && bpos != startPos) { Dbg("Leaving skipAtom @ eof="+startPos); startPos = bpos; return true; }
      Dbg("Leaving failing skipAtom @ "+bpos);
      return false;
    }

    /// <summary>
    /// With the full whitespace set line breaks are skipped, so this fails only when nothing but
    /// whitespace and comments remains.
    /// </summary>
    public static bool findExpressionStart(string str, ref int startPos) {
      return findExpressionStart(str, ref startPos, s_LispWhitepaceChars);
    }

    /// <summary>
    /// Advances startPos to the next character that is neither whitespace nor inside a ';' comment.
    /// Characters in whitespace are skipped; any other whitespace character is a barrier: startPos
    /// is moved onto it and false is returned, which is how the line scanners stop at a line break.
    /// At the end of the text, or inside a last comment with no newline, it returns false and
    /// leaves startPos unchanged.
    /// </summary>
    public static bool findExpressionStart(string str, ref int startPos, string whitespace)
    {
      int pos = startPos;
      while (pos < str.Length) {
	char ch = str[pos];
        if (ch.Equals(s_CommentChar)) {
          // With the horizontal set that newline then acts as a barrier, so a comment ends the
          // line.
          if (!skipLine(str, ref pos)) { break; }
          // Step back so the newline itself is examined next.
          pos -= 2;
        }
	else {
          int wsi = whitespace.IndexOf(ch);
          Dbg("ch="+ch+" wspos="+wsi);
          if (wsi == -1) {
            wsi = s_LispWhitepaceChars.IndexOf(ch);
            if (wsi == -1) { startPos = pos; Dbg("findExpressionStart succeeded @ "+pos); return true; }
            else { startPos = pos; Dbg("findExpressionStart whitespace barrier @ "+pos); return false; }
          }
        }
        pos++;
      }
      Dbg("findExpressionStart failing");
      return false;
    }

    /// <summary>
    /// Only '\n' ends a line; a lone '\r' does not. Without a newline startPos goes to the end of
    /// the text and false is returned.
    /// </summary>
    public static bool skipLine(string str, ref int startPos) {
      int pos = startPos;
      while (pos < str.Length) {
        char nch = str[pos];
        if (nch.Equals('\n')) { startPos = pos+1; return true; }
        pos++;
      }
      startPos = pos;
      return false;
    }

    /// <summary>
    /// startPos must be on the opening quote, else badSyntax throws. A backslash makes the next
    /// character, even a quote, part of the string. For the text "ab" x (quotes included) from 0,
    /// startPos becomes 4; an unterminated string returns false and leaves startPos unchanged.
    /// </summary>
    public static bool skipString(string str, ref int startPos) {
      Dbg("skipString entered @"+startPos);
      int pos = startPos+1;
      if (!str[startPos].Equals(s_StringQuote)) { badSyntax("missing string quote in skipString", str, startPos); }
      while (pos < str.Length) {
        char ctch = str[pos];
        if (ctch.Equals(s_EscapeChar)) { pos++; }
        else if (ctch.Equals(s_StringQuote)) { startPos = pos + 1; Dbg("skipString accepting position "+startPos); return true; }
        pos++;
      }
      Dbg("skipString failing @ "+pos);
      return false;
    }

    public static Queue<string> scanExpressionLine(string s) { int cursor = 0; return scanExpressionLine(s, ref cursor); }

    /// <summary>
    /// Returns the text of each expression starting on the first line at or after cursor that holds
    /// any expression, or null when only whitespace and comments remain. An expression may run onto
    /// later lines; only its start must be on that line. cursor ends just past the last expression
    /// taken, so a repeated call moves on to the next line.
    /// </summary>
    public static Queue<string> scanExpressionLine(string s, ref int cursor) {
      Queue<string> results = new Queue<string>();
      int bpos = cursor;
      int epos = cursor;
      if (!findExpressionStart(s, ref bpos)) { return null; }
      // From here only spaces and tabs are skipped, so the loop ends at the line break, at a
      // comment or at the end of s.
      while (findExpressionStart(s, ref bpos, s_LispHorizontalWhitespaceChars)) {
        epos = bpos;
        int vwsi = s_LispVerticalWhitespaceChars.IndexOf(s[bpos]);
        if (vwsi >= 0) { skipLine(s, ref bpos); break; }
        else if (scanExpression(s, ref bpos, out epos)) { results.Enqueue(s.Substring(bpos, epos-bpos)); bpos = epos; }
        else { badSyntax("ill-formed expression", s, bpos); }
      }
      cursor = epos;
      return results;
    }

    /// <summary>
    /// Same line scan as partitionExpressionLine, returning copies of the segments rather than
    /// positions.
    /// </summary>
    public static Queue<string> scanExpressionLine(string s, ref int cursor, bool permitXML) {

      LispUtils.LinePartition lp = partitionExpressionLine(s, ref cursor, permitXML);
      if (lp == null) { return null; }
      Queue<string> results = lp.Segments();
      return results;
    }

    /// <summary>
    /// Works like scanExpressionLine but records each segment's start and end in a LinePartition
    /// over s, and a segment beginning with '&lt;' is measured by XmlUtils.ScanElement instead of
    /// the Lisp scanners. Returns null when no expression remains.
    /// </summary>
    public static LinePartition partitionExpressionLine(string s, ref int cursor, bool permitXML) {
      LispUtils.LinePartition lp = new LispUtils.LinePartition(s);
      int bpos = cursor;
      int epos = cursor;

      Dbg(string.Format("* Looking at {0}", bpos < s.Length ? s[bpos].ToString() : ""));
      if (!findExpressionStart(s, ref bpos)) { return null; }

      Dbg(string.Format("** Looking at {0}", s[bpos]));
      while (findExpressionStart(s, ref bpos, s_LispHorizontalWhitespaceChars)) {
        Dbg(string.Format("*** Looking at {0}", s[bpos]));
        epos = bpos;
        int vwsi = s_LispVerticalWhitespaceChars.IndexOf(s[bpos]);
        if (vwsi >= 0) { skipLine(s, ref bpos); epos = bpos; break; }
        else if (s[bpos].Equals('<')) {
          Dbg("Saw <");
          if (XmlUtils.ScanElement(s, ref bpos, out epos)) { lp.PutSegment(bpos, epos); bpos = epos; }
          else { badSyntax("ill-formed xml", s, bpos); }
        }
        else if (scanExpression(s, ref bpos, out epos)) { lp.PutSegment(bpos, epos); bpos = epos; }
        else { badSyntax("ill-formed expression", s, bpos); }
      }
      cursor = epos;
      return lp;
    }

    /// <summary>
    /// Holds a line and a queue of (start, end) index pairs into it in the order they were put;
    /// ends are exclusive, and text is cut from the line only when asked for.
    /// </summary>
    public class LinePartition {
      private string m_Line;

      private Queue<Pair<int,int>> m_Locs = new Queue<Pair<int,int>>();

      public LinePartition(string line) { m_Line = line; }

      public string Line { get { return m_Line; } }

      public int Count { get { return m_Locs.Count; } }

      public void PutSegment(int startPos, int endPos) {
        m_Locs.Enqueue(new Pair<int,int>(startPos, endPos));
      }

      public string PeekSegment() {
        Pair<int,int> jp = m_Locs.Peek();
        int bpos = (int)jp.First;
        int epos = (int)jp.Second;
        return m_Line.Substring(bpos, epos-bpos);
      }

      /// <summary>
      /// Removes the front segment, so Count, SegmentsFrom and JoinedTextFrom afterwards see only
      /// the rest; this and PeekSegment throw on an empty queue.
      /// </summary>
      public string TakeSegment() {
        Pair<int,int> jp = m_Locs.Dequeue();
        int bpos = (int)jp.First;
        int epos = (int)jp.Second;
        return m_Line.Substring(bpos, epos-bpos);
      }

      public Queue<string> Segments() { return SegmentsFrom(0); }

      /// <summary>
      /// Skips the first n segments; n at or past Count gives an empty queue and a negative n skips
      /// none.
      /// </summary>
      public Queue<string> SegmentsFrom(int n) {
        Queue<string> results = new Queue<string>();
        int i = 0;
        foreach (Pair<int,int> p in m_Locs) {
          if (i++ < n) { continue; }
          int bpos = (int)p.First;
          int epos = (int)p.Second;
          results.Enqueue(m_Line.Substring(bpos, epos-bpos));
        }
        return results;
      }

      public string JoinedText() { return JoinedTextFrom(0); }

      /// <summary>
      /// Returns one slice from the start of segment n to the end of the last segment, so
      /// whitespace and comment text between segments is kept. For segments (0,3), (4,9), (10,13)
      /// of foo (bar) baz, n=1 gives (bar) baz. n at or past Count gives an empty string and a
      /// negative n counts as 0.
      /// </summary>
      public string JoinedTextFrom(int n)
      {
        int bpos = m_Line.Length;
        int epos = m_Line.Length;
        if (n >= m_Locs.Count) { return ""; }
        if (n < 0) { n = 0; }
        int i = -1;
        foreach (Pair<int,int> p in m_Locs) {
          if (++i == n) { bpos = (int)p.First; }
          epos = (int)p.Second;
        }
        return m_Line.Substring(bpos, epos-bpos);
      }
    }

    public static Queue<string> scanExpressions(string s) { return scanExpressions(s, 0); }

    /// <summary>
    /// Collects every top-level expression from startPos on, in order. It stops at the end of the
    /// text or at the first list or string that never closes, keeping what came before; a stray
    /// close paren makes badSyntax throw instead.
    /// </summary>
    public static Queue<string> scanExpressions(string s, int startPos) {

      Queue<string> lst = new Queue<string>();
      int bpos = startPos;
      int epos = startPos;

      while (true) {
        bool found = scanExpression(s, ref bpos, out epos);
        Dbg(found ? "scanExpressions found expression" : "scanExpressions found no expression");
        if (!found) { break; }
        Dbg("s="+s);
        Dbg("i="+bpos);
        Dbg("e="+epos);
	string expression = s.Substring(bpos, epos-bpos);
        lst.Enqueue(expression);
        bpos = epos;
      }
      return lst;
    }

    private static void PrettyPrint(string exp) { Console.WriteLine(PrettyString(exp)); }

    public static string PrettyString(string exp) { return PrettyStringTop(exp, 0); }

    /// <summary>
    /// exp must hold exactly one expression; target_indentation is the base that nested levels add
    /// to.
    /// </summary>
    public static string PrettyStringTop(string exp, int target_indentation) {
      TextWriter tw = new StringWriter();
      int spos = 0;
      int epos = exp.Length;
      PrettyStringWorker(exp, true, ref spos, ref epos, target_indentation, tw);
      return tw.ToString();
    }

    /// <summary>
    /// Heads after which one more element stays on the opening line and the rest go on fresh lines.
    /// </summary>
    private static string[] s_Definers = "define|global|define-eval|lambda".Split("|".ToCharArray());
    public static bool IsDefinerName(string op_name) {
      foreach (string dn in s_Definers) {
        if (op_name == dn) { return true; }
      }
      return false;
    }

    /// <summary>
    /// Cuts the name at its first '{' or ':', so define:x is matched as define; a name without them
    /// is returned whole.
    /// </summary>
    public static string IdentifierName(string op_name) {
      int i = op_name.IndexOfAny(s_SymbolSeps);
      if (i >= 0) { return op_name.Substring(0,i); }
      return op_name;
    }

    /// <summary>
    /// Writes the elements of one list level, recursing for each nested list, and returns with spos
    /// on the level's close paren for the caller to check and consume. Comments between elements
    /// are dropped by findExpressionStart, and elements are joined by a space until fresh_line is
    /// set, after which each starts a new line indented to indent. The head decides layout: a
    /// nested list or progn puts every later element on its own line, a definer keeps one more on
    /// the opening line, op_matrix two more, a head over 8 characters moves all arguments down, and
    /// any other head aligns them under the first.
    /// </summary>
    private static void PrettyStringWorker(string exp, bool top, ref int spos, ref int epos, int indent, TextWriter writer) {
      int count = 0;
      // Counts down once per element; on reaching zero it sets fresh_line, which takes effect from
      // the following element.
      int next_fresh_line = int.MaxValue;
      bool fresh_line = false;
      while (findExpressionStart(exp, ref spos)) {
        if (count > 0) { if (top) { throw new Exception("More than one expression"); } }
        int head_end = spos;
        if (exp[spos] == s_CloseParen) { if (top) { throw new Exception("Extra close paren at top level."); } return; }
        if (exp[spos] == s_CommentChar) { throw new Exception("Pretty printer doesn't handle comments."); }
        // The whole element is checked complete before any of it is written; head_end marks where
        // it ends.
        if (!scanExpression(exp, ref spos, out head_end)) { throw new Exception("Incomplete expression."); }
        if (fresh_line) { IndentTo(indent, writer); }
        else if (count > 0) { writer.Write(" "); }
        bool head_is_open = (exp[spos] == s_OpenParen);
        if (head_is_open && count == 0) { fresh_line = true; }
        next_fresh_line--;
        if (next_fresh_line <= 0) { fresh_line = true; }
        if (head_is_open) {
          writer.Write(s_OpenParen);
          spos++;
          PrettyStringWorker(exp, /*top*/false, ref spos, ref epos, indent + 1, writer);
          if (exp[spos] != s_CloseParen) { throw new Exception("Missing close paren"); }
          spos++;
          writer.Write(s_CloseParen);
        }
        else {
          string nom = exp.Substring(spos, head_end-spos);
          string id = IdentifierName(nom);
          if (count == 0) {
            if (IsDefinerName(id)) {
              // For (define x (foo)) at top level the output is (define x, then a new line of two
              // spaces and (foo)), as indent goes from 1 to 2.
              next_fresh_line = 1;
              indent++;
            }
            else if (id == "progn") {
              fresh_line = true;
              indent++;
            }
            else if (id == "op_matrix") {
              next_fresh_line = 2;
              indent++;
            }
            else if (nom.Length > 8) {
              // heuristic -- if operator name is longer than 8 chars then it should be on its own line.
              fresh_line = true;
              indent += 3;
            }
            else {
              next_fresh_line = 1;
              // For (foo a b) inside the top level, indent goes from 1 to 5, so b starts a new
              // line at column 5, under a.
              indent += nom.Length + 1;
            }
          }
          writer.Write("{0}", nom);
        }
        // For a list head_end is just past its close paren, which is where spos already is.
        spos = head_end;
        count++;
      }
    }

    public static void IndentTo(int n, TextWriter writer) {
      writer.Write("\n");
      for (int i = 0; i < n; i++) { writer.Write(" "); }
    }

    /// <summary>
    /// Each argument other than a flag is passed through FileUtils.ExpandUnicode and scanned. -o,
    /// -d and -pp toggle each time they appear and apply to the arguments after them; -o wins over
    /// -pp, and with neither every top-level expression is listed. An error in one argument is
    /// printed and the next one is still processed.
    /// </summary>
    public static string SelfTest(string[] args) {

      bool oneLevel = false;
      bool prettyPrint = false;
      foreach (string arg in args) {
        if (arg.Equals("--selftest")) { continue; }
        if (arg.Equals("-o")) { oneLevel = !oneLevel; continue; }
        if (arg.Equals("-d")) { s_Debug = !s_Debug; continue; }
        if (arg.Equals("-pp")) { prettyPrint = !prettyPrint; continue; }
        Console.WriteLine("arg="+arg);
        try {
          string str = FileUtils.ExpandUnicode(arg);
          if (oneLevel) {
            int s = 0;
            Queue<string> items = null;
            // scanExpressionLine moves s past each line's expressions and returns null once none
            // remain, ending the loop.
            while (true) {
              items = scanExpressionLine(str, ref s);
              if (items == null) { break; }
              foreach (string item in items) { Console.WriteLine(" exp="+item); }
              Console.WriteLine("--------------------");
            }
          }
          else if (prettyPrint) {
            PrettyPrint(str);
          }
          else {
            Queue<string> items = scanExpressions(str);
            foreach (string item in items) { Console.WriteLine(" exp="+item); }
          }
        }
        catch (Exception e) { 
          Console.WriteLine("Error: "+e);
        }
      }
      return (oneLevel || prettyPrint) ? "Done." : "";
    }
  }

  /// <summary>
  /// Mutable two-value holder; LinePartition keeps each segment's start and end in one.
  /// </summary>
  public class Pair<T1,T2> {

    T1 m_Datum1;
    T2 m_Datum2;

    public Pair(T1 f, T2 s) { m_Datum1 = f; m_Datum2 = s; }
    public T1 First { get { return m_Datum1; } set { m_Datum1 = value; } }
    public T2 Second { get { return m_Datum2; } set { m_Datum2 = value; } }
  }

  /// <summary>
  /// Mutable three-value holder shaped like Pair.
  /// </summary>
  public class Triple<T1,T2,T3> {

    T1 m_Datum1;
    T2 m_Datum2;
    T3 m_Datum3;

    public Triple(T1 datum1, T2 datum2, T3 datum3) { m_Datum1 = datum1; m_Datum2 = datum2; m_Datum3 = datum3; }
    public T1 First { get { return m_Datum1; } set { m_Datum1 = value; } }
    public T2 Second { get { return m_Datum2; } set { m_Datum2 = value; } }
    public T3 Third { get { return m_Datum3; } set { m_Datum3 = value; } }
  }

}
