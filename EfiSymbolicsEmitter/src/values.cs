/*
 * Turns a parsed expression tree into text in one of three output syntaxes: an infix form chosen
 * by the dialect object, RL s-expressions, or the math XML format. emitExpression picks EmitRL,
 * EmitXml or EmitInfix from the dialect's type. Each of these recurses over the tree and appends
 * string fragments to one shared List, which is then turned into a Cons chain that emitToString
 * concatenates. Token spelling comes from Atom or from the per-dialect DorroNia table, and a
 * NoForm exception is thrown when neither has a spelling. In the infix form, Power's binding
 * values decide where parentheses are inserted around children.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DorroNia;
using Mpl.Run;
using SolteBex;

namespace EfiSymbolicsEmitter
{
    /// <summary>
    /// The emitter of the parser's trees (SolteBex) as text: MuPAD and Axiom infix for the symbolic
    /// engine, RL s-expressions for the calculation engine, and the math XML format (math30).
    /// emitExpression gives the text's pieces as a list, emitToString joins them. The infix forms
    /// read back through SolteBex.values.parseString into the same tree: a keyword or operator is
    /// spelled as the lexer reads it, and parentheses are added only where the tree's grouping
    /// needs them.
    /// </summary>
    public class values
    {
        /// <summary>
        /// The namespace URI bound to the ml prefix; EmitXml declares it only on the first element
        /// it writes, because that is the element whose start tag opens an empty piece list.
        /// </summary>
        const string Ml = "http://schemas.selnozo.com/math30";

        public static object emitExpression(object dialect, object expr)
        {
            List<string> pieces = new List<string>();
            // The dialect decides the emitter by type: any dialect that is neither RL nor XML is
            // treated as an infix dialect.
            if (dialect is RL) EmitRL(pieces, expr);
            else if (dialect is XML) EmitXml(pieces, expr);
            else EmitInfix(pieces, dialect, expr, 0);
            Cons list = null;
            // The list is built back to front so the Cons chain keeps the fragments in emission
            // order; no fragments gives a null list.
            for (int i = pieces.Count - 1; i >= 0; i--) list = new Cons(pieces[i], list);
            return list;
        }

        public static object emitToString(object pieces)
        {
            StringBuilder sb = new StringBuilder();
            // Walks the Cons chain until a null tail, so a null list yields the empty string.
            for (Cons c = (Cons)pieces; c != null; c = (Cons)c.Field2) sb.Append((string)c.Field1);
            return sb.ToString();
        }

        static string Emit(object dialect, object expr) { return (string)emitToString(emitExpression(dialect, expr)); }

        /// <summary>MuPAD input as RL.</summary>
        public static object showRL(object text) { return Emit(RL.singleton, SolteBex.values.parseString(MuPad.singleton, text)); }
        /// <summary>MuPAD input as math XML.</summary>
        public static object showXML(object text) { return Emit(XML.singleton, SolteBex.values.parseString(MuPad.singleton, text)); }
        /// <summary>Mathcad input as RL.</summary>
        public static object mcshowRL(object text) { return Emit(RL.singleton, SolteBex.values.parseString(Mathcad.singleton, text)); }
        /// <summary>Mathcad input as math XML.</summary>
        public static object mcshowXML(object text) { return Emit(XML.singleton, SolteBex.values.parseString(Mathcad.singleton, text)); }

        static Exception NoForm(object dialect, object x)
        {
            return new AppException("efisymbolicsemitter: no " + dialect + " form for " + x);
        }

        static object Op(object expr)
        {
            App a = expr as App;
            // An App whose head is a Literal gives that literal's token, e.g. a sum gives its plus
            // token; a call whose head is some other expression, or any non-App node, gives null.
            return a != null && a.Field1 is Literal ? ((Literal)a.Field1).Field1 : null;
        }

        static List<object> Items(object list)
        {
            List<object> r = new List<object>();
            // A null list gives an empty List, so callers can iterate over empty argument lists
            // without checks.
            for (Cons c = (Cons)list; c != null; c = (Cons)c.Field2) r.Add(c.Field1);
            return r;
        }

        /// <summary>A number, string or name token as text; null for the other tokens.</summary>
        static string Atom(object tok)
        {
            // Integer tokens are formatted with the invariant culture so the text does not depend
            // on the machine's locale; the big-integer and float tokens already hold their text.
            if (tok is ITok) return Convert.ToString(((ITok)tok).Field1, CultureInfo.InvariantCulture);
            if (tok is BigITok) return (string)((BigITok)tok).Field1;
            if (tok is Float) return (string)((Float)tok).Field1;
            // The string's contents are placed between double quotes as they are, with no escaping
            // of characters inside.
            if (tok is STok) return "\"" + ((STok)tok).Field1 + "\"";
            if (tok is Id) return (string)((Id)tok).Field1;
            if (tok is LabeledId) return (string)((LabeledId)tok).Field1;
            return null;
        }

        static string Number(Mcd.NumVal n)
        {
            // The "R" round-trip format keeps every digit of the double; an imaginary part of 2
            // with real part 1.5 gives "(1.5+2*I)", and a zero imaginary part gives just "1.5".
            string re = n.Data.rp.ToString("R", CultureInfo.InvariantCulture);
            return n.Data.ip == 0 ? re : "(" + re + "+" + n.Data.ip.ToString("R", CultureInfo.InvariantCulture) + "*I)";
        }

        static string Spell(object dialect, object tok)
        {
            // The T_RANGE2 token has no spelling of its own here, so it is spelled as T_RANGE.
            if (tok is T_RANGE2) tok = T_RANGE.singleton;
            // Literal tokens (numbers, strings, names) take precedence over the dialect's spelling
            // table, which covers keywords and operators.
            string s = Atom(tok) ?? (string)DorroNia.values.spell(dialect, tok);
            if (s == null) throw NoForm(dialect, tok);
            return s;
        }

        // ---- infix (MuPAD, Axiom) ----

        /// <summary>
        /// The binding power an operator node has in the parser's grammar (is_op), -1 for an atom
        /// or a call.
        /// </summary>
        static int Power(object dialect, object expr)
        {
            object op = Op(expr);
            // A lambda gets binding power 8 so that EmitInfix can bracket lambda bodies and
            // applied lambdas against other operators.
            if (op == null) return expr is SLam ? 8 : -1;
            int n = Items(((App)expr).Field2).Count;
            if (op is T_NEG) return 55;
            if (op is T_NOT) return 27;
            object p = SolteBex.values.is_op(dialect, op is T_RANGE2 ? T_RANGE.singleton : op);
            // A known operator counts only with two arguments, or with one for factorial and
            // percent; a plus node with three arguments gets -1 and is emitted later in call form,
            // e.g. its spelling followed by "(a, b, c)".
            return p == null || (n != 2 && !(op is T_FACTORIAL || op is T_PERCENT)) ? -1 : (int)p;
        }

        static void Child(List<string> o, object dialect, object x, bool parens)
        {
            if (parens) o.Add("(");
            EmitInfix(o, dialect, x, 0);
            if (parens) o.Add(")");
        }

        static void Join(List<string> o, object dialect, object list, string sep)
        {
            bool first = true;
            foreach (object x in Items(list)) {
                if (!first) o.Add(sep);
                first = false;
                EmitInfix(o, dialect, x, 0);
            }
        }

        /// <summary>
        /// Every recursive call passes 0 for the last parameter, and the body does not read it.
        /// </summary>
        static void EmitInfix(List<string> o, object dialect, object x, int unused)
        {
            if (x is Literal) { o.Add(Spell(dialect, ((Literal)x).Field1)); return; }
            if (x is Mcd.NumVal) { o.Add(Number((Mcd.NumVal)x)); return; }
            // An explicit Parens node from the parser keeps its brackets regardless of precedence.
            if (x is Parens) { Child(o, dialect, ((Parens)x).Field1, true); return; }
            if (x is Seq) { Join(o, dialect, ((Seq)x).Field1, ", "); return; }
            if (x is Progn) { Join(o, dialect, ((Progn)x).Field1, "; "); return; }
            if (x is SList) { o.Add("["); Join(o, dialect, ((SList)x).Field1, ", "); o.Add("]"); return; }
            // Only the first field of an SNPair is written; the second field is dropped from the
            // text.
            if (x is SNPair) { EmitInfix(o, dialect, ((SNPair)x).Field1, 0); return; }
            if (x is SRaw) {
                SRaw r = (SRaw)x;
                // Raw text already in the target dialect is inserted verbatim inside parentheses
                // so its own operators cannot merge with the surrounding ones; raw text of another
                // dialect is parsed and re-emitted.
                if (r.Field1 == dialect) { o.Add("("); o.Add((string)r.Field2); o.Add(")"); }
                else EmitInfix(o, dialect, SolteBex.values.parseString(r.Field1, r.Field2), 0);
                return;
            }
            if (x is SAxiomTop) { EmitInfix(o, dialect, SolteBex.values.parseAxiomTop(((SAxiomTop)x).Field1), 0); return; }
            if (x is SMat) {
                // A 2 by 2 matrix of a, b, c, d comes out row by row as the spelled matrix name
                // followed by "([[a, b], [c, d]])".
                Mcd.MatVal m = McdRun.values.as_matrix(((SMat)x).Field1);
                o.Add(Spell(dialect, TMatrix.singleton) + "([");
                for (int i = 0; i < m.Rows; i++) {
                    o.Add(i == 0 ? "[" : ", [");
                    for (int j = 0; j < m.Cols; j++) {
                        if (j > 0) o.Add(", ");
                        EmitInfix(o, dialect, m.get(i, j), 0);
                    }
                    o.Add("]");
                }
                o.Add("])");
                return;
            }
            if (x is SPiecewise) {
                o.Add(Spell(dialect, TPiecewise.singleton) + "(");
                bool first = true;
                foreach (object b in Items(((SPiecewise)x).Field1)) {
                    // Each piecewise branch is a two-element object array, written as "[first,
                    // second]" with branches separated by ", ".
                    object[] pair = (object[])b;
                    o.Add(first ? "[" : ", [");
                    first = false;
                    EmitInfix(o, dialect, pair[0], 0);
                    o.Add(", ");
                    EmitInfix(o, dialect, pair[1], 0);
                    o.Add("]");
                }
                o.Add(")");
                return;
            }
            if (x is SLam) {
                SLam l = (SLam)x;
                List<object> ps = Items(l.Field1);
                // A lambda whose body is a statement sequence needs block syntax in the MuPad
                // dialect, since the arrow form takes a single expression.
                if (l.Field2 is Progn && dialect is MuPad) {
                    o.Add("proc("); Join(o, dialect, l.Field1, ", "); o.Add(") begin ");
                    Join(o, dialect, ((Progn)l.Field2).Field1, "; ");
                    o.Add(" end_proc");
                    return;
                }
                // A single parameter is written bare, as in "x -> e"; zero or several parameters
                // are parenthesized, as in "(x, y) -> e".
                if (ps.Count == 1) EmitInfix(o, dialect, ps[0], 0);
                else { o.Add("("); Join(o, dialect, l.Field1, ", "); o.Add(")"); }
                o.Add(dialect is Axiom ? " +-> " : " -> ");
                // The body is bracketed when it is an operator binding below the lambda's 8;
                // atoms, calls and nested lambdas (power 8) are left bare, so "x -> y -> e" stays
                // unbracketed.
                Child(o, dialect, l.Field2, Power(dialect, l.Field2) >= 0 && Power(dialect, l.Field2) < 8);
                return;
            }
            if (!(x is App)) throw NoForm(dialect, x);
            App a = (App)x;
            object op = Op(x);
            List<object> args = Items(a.Field2);
            int p = Power(dialect, x);
            if (op is T_NEG || op is T_NOT) {
                // Negation is glued to its operand, while the spelled not keyword needs a trailing
                // space to stay a separate word.
                o.Add(op is T_NEG ? "-" : Spell(dialect, op) + " ");
                int q = Power(dialect, args[0]);
                // The operand is bracketed when it binds no tighter than the prefix operator, so a
                // nested negation prints as "-(-x)" rather than "--x".
                Child(o, dialect, args[0], q >= 0 && q <= p);
                return;
            }
            if (p >= 0 && args.Count == 1) {
                // A postfix operator: n! and x%.
                int q = Power(dialect, args[0]);
                // A negated or not operand is bracketed before a postfix operator, giving "(-n)!",
                // so the postfix operator is not read as applying only to n.
                Child(o, dialect, args[0], q >= 0 && q < p || IsPrefix(args[0]));
                o.Add(Spell(dialect, op));
                return;
            }
            if (p >= 0) {
                // T_POW and the operator at power 5 group to the right; the others group to the
                // left.
                bool right = op is T_POW || p == 5;
                int l = Power(dialect, args[0]), r = Power(dialect, args[1]);
                // For left-grouping minus, "(a-b)-c" has a left child of equal power, which is not
                // below p, so it stays bare; a left prefix child is bracketed only under an
                // operator binding tighter than 55.
                bool lp = l >= 0 && (right || p == 30 ? l <= p : l < p) || (IsPrefix(args[0]) && p > 55);
                // "a-(b-c)" keeps its brackets because the right child's equal power satisfies r
                // <= p; for power, a^(b^c) has r equal to p, which is not below p, so it prints
                // bare as a^b^c.
                bool rp = r >= 0 && (right ? r < p : r <= p) && !IsPrefix(args[1]);
                Child(o, dialect, args[0], lp);
                // Operators at power 40 and above are written without surrounding spaces; looser
                // ones get a space on each side.
                o.Add(p >= 40 ? Spell(dialect, op) : " " + Spell(dialect, op) + " ");
                Child(o, dialect, args[1], rp);
                return;
            }
            if (op is T_SUB1 || op is T_SUB2) {
                // The subscripted base is bracketed whenever it is an operator expression, so
                // "(a+b)[i]" keeps the index on the whole sum.
                Child(o, dialect, args[0], Power(dialect, args[0]) >= 0 || IsPrefix(args[0]));
                o.Add("[");
                // The first argument is the base, so only the tail of the argument chain goes
                // between the brackets.
                Join(o, dialect, ((Cons)a.Field2).Field2, ", ");
                o.Add("]");
                return;
            }
            if (op is T_SET) { o.Add("{"); Join(o, dialect, a.Field2, ", "); o.Add("}"); return; }
            if (op is T_MC_ABS) { o.Add("|"); Join(o, dialect, a.Field2, ", "); o.Add("|"); return; }
            if (op is T_APPLY) {
                // An operator, prefix or lambda used as the called function is bracketed, as in
                // "(x -> x^2)(3)"; the remaining arguments follow in parentheses.
                Child(o, dialect, args[0], Power(dialect, args[0]) >= 0 || IsPrefix(args[0]) || args[0] is SLam);
                o.Add("(");
                Join(o, dialect, ((Cons)a.Field2).Field2, ", ");
                o.Add(")");
                return;
            }
            if (op == null) throw NoForm(dialect, x);
            // Any other literal-headed node, including an operator with an unexpected argument
            // count, falls back to call form with the spelled token as the function name.
            o.Add(Spell(dialect, op) + "(");
            Join(o, dialect, a.Field2, ", ");
            o.Add(")");
        }

        static bool IsPrefix(object x)
        {
            return Op(x) is T_NEG || Op(x) is T_NOT;
        }

        // ---- RL: the engine's s-expressions ----

        static void EmitRL(List<string> o, object x)
        {
            if (x is Literal) {
                object tok = ((Literal)x).Field1;
                string s = Atom(tok) ?? (string)DorroNia.values.spell(RL.singleton, tok);
                if (s == null) throw NoForm(RL.singleton, tok);
                o.Add(s);
                return;
            }
            if (x is Mcd.NumVal) { o.Add(Number((Mcd.NumVal)x)); return; }
            // S-expressions carry their own grouping, so Parens nodes add nothing here.
            if (x is Parens) { EmitRL(o, ((Parens)x).Field1); return; }
            if (x is SNPair) { EmitRL(o, ((SNPair)x).Field1); return; }
            // Unlike the infix emitter, raw text is parsed and re-emitted in every case, since no
            // dialect's raw text is already RL.
            if (x is SRaw) { EmitRL(o, SolteBex.values.parseString(((SRaw)x).Field1, ((SRaw)x).Field2)); return; }
            if (x is Seq) { RLForm(o, "seq", ((Seq)x).Field1); return; }
            if (x is Progn) { RLForm(o, "progn", ((Progn)x).Field1); return; }
            if (x is SList) { RLForm(o, "list", ((SList)x).Field1); return; }
            if (x is SMat) {
                Mcd.MatVal m = McdRun.values.as_matrix(((SMat)x).Field1);
                o.Add("(op_matrix " + m.Rows + " " + m.Cols);
                for (int i = 0; i < m.Rows; i++) {
                    for (int j = 0; j < m.Cols; j++) { o.Add(" "); EmitRL(o, m.get(i, j)); }
                }
                o.Add(")");
                return;
            }
            if (x is SLam) {
                o.Add("(lambda ");
                // A null head makes RLForm write a bare list such as "(x y)" for the parameters,
                // giving "(lambda (x y) body)".
                RLForm(o, null, ((SLam)x).Field1);
                o.Add(" ");
                EmitRL(o, ((SLam)x).Field2);
                o.Add(")");
                return;
            }
            object op = Op(x);
            // A call whose head is itself an expression is written as "(head arg ...)" with the
            // head emitted recursively.
            if (op == null && x is App) {
                o.Add("(");
                EmitRL(o, ((App)x).Field1);
                RLArgs(o, ((App)x).Field2);
                o.Add(")");
                return;
            }
            if (op == null) throw NoForm(RL.singleton, x);
            Cons args = (Cons)((App)x).Field2;
            if (op is T_MC_DEFINE || op is T_MC_ASSIGN || op is T_MC_GLOBAL) {
                // f(x) := e defines a function: (define (f x) e).
                o.Add("(define ");
                object lhs = args.Field1;
                // A subscripted left side such as v[i] is not a function definition and is emitted
                // as an ordinary subscript expression.
                if (lhs is App && !(Op(lhs) is T_SUB1 || Op(lhs) is T_SUB2)) {
                    o.Add("(");
                    EmitRL(o, ((App)lhs).Field1);
                    RLArgs(o, ((App)lhs).Field2);
                    o.Add(")");
                } else {
                    EmitRL(o, lhs);
                }
                // Every item after the left side is appended as a further argument, so "f(x) := e"
                // gives "(define (f x) e)".
                RLArgs(o, args.Field2);
                o.Add(")");
                return;
            }
            // Structural tokens get fixed RL heads; T_RANGE2 and T_RANGE3 share "range" and the
            // two subscript tokens share "subscript", and other heads come from Atom or the RL
            // spelling table.
            string head = op is T_NEG ? "-" : op is T_APPLY ? "apply" : op is T_RANGE2 ? "range" : op is T_RANGE3 ? "range"
                : op is T_SUB1 || op is T_SUB2 ? "subscript" : op is T_SET ? "set" : op is T_MC_ABS ? "abs"
                : Atom(op) ?? (string)DorroNia.values.spell(RL.singleton, op);
            if (head == null) throw NoForm(RL.singleton, op);
            o.Add("(" + head);
            RLArgs(o, args);
            o.Add(")");
        }

        static void RLArgs(List<string> o, object list)
        {
            foreach (object a in Items(list)) { o.Add(" "); EmitRL(o, a); }
        }

        static void RLForm(List<string> o, string head, object list)
        {
            o.Add("(" + (head ?? ""));
            // With a head the first item needs a separating space, as in "(seq a b)"; without one
            // the first item follows "(" directly.
            bool first = head == null;
            foreach (object a in Items(list)) {
                if (!first) o.Add(" ");
                first = false;
                EmitRL(o, a);
            }
            o.Add(")");
        }

        // ---- math XML (math30) ----

        static readonly Dictionary<Type, string> XmlOps = new Dictionary<Type, string> {
            { typeof(T_PLUS), "plus" }, { typeof(T_MINUS), "minus" }, { typeof(T_MULT), "mult" }, { typeof(T_DIVIDE), "div" },
            { typeof(T_POW), "pow" }, { typeof(T_NEG), "neg" }, { typeof(T_EQ), "equal" }, { typeof(T_NEQ), "notEqual" },
            { typeof(T_MC_NEQ), "notEqual" }, { typeof(T_LT), "lessThan" }, { typeof(T_GT), "greaterThan" },
            { typeof(T_LTEQ), "lessOrEqual" }, { typeof(T_MC_LTEQ), "lessOrEqual" }, { typeof(T_GTEQ), "greaterOrEqual" },
            { typeof(T_MC_GTEQ), "greaterOrEqual" }, { typeof(T_AND), "and" }, { typeof(T_OR), "or" }, { typeof(T_XOR), "xor" },
            { typeof(T_NOT), "not" }, { typeof(T_FACTORIAL), "factorial" }, { typeof(T_PERCENT), "percent" },
            { typeof(T_RANGE2), "range" }, { typeof(T_RANGE3), "range" }, { typeof(T_SUB1), "indexer" }, { typeof(T_SUB2), "indexer" },
            { typeof(T_MC_ABS), "absval" }, { typeof(T_CROSSPROD), "crossProduct" }, { typeof(T_MC_DISP_SYM), "symEval" } };

        static string Escape(string s)
        {
            // The ampersand is replaced first so that the entities added for < and > are not
            // escaped a second time, e.g. "<" becomes "&lt;" rather than "&amp;lt;".
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        static void EmitXml(List<string> o, object x)
        {
            bool top = o.Count == 0;
            string ns = top ? " xmlns:ml=\"" + Ml + "\"" : "";
            if (x is Literal) {
                object tok = ((Literal)x).Field1;
                if (tok is ITok || tok is BigITok || tok is Float) o.Add("<ml:real" + ns + ">" + Atom(tok) + "</ml:real>");
                else if (tok is STok) o.Add("<ml:str" + ns + ">" + Escape((string)((STok)tok).Field1) + "</ml:str>");
                else if (tok is TImagUnit) o.Add("<ml:imag" + ns + ">1</ml:imag>");
                else o.Add("<ml:id xml:space=\"preserve\"" + ns + ">" + Escape(Atom(tok) ?? Spell(Mathcad.singleton, tok)) + "</ml:id>");
                return;
            }
            // Only the real part of the number is written.
            if (x is Mcd.NumVal) { o.Add("<ml:real" + ns + ">" + ((Mcd.NumVal)x).Data.rp.ToString("R", CultureInfo.InvariantCulture) + "</ml:real>"); return; }
            if (x is SNPair) { EmitXml(o, ((SNPair)x).Field1); return; }
            if (x is SRaw) { EmitXml(o, SolteBex.values.parseString(((SRaw)x).Field1, ((SRaw)x).Field2)); return; }
            if (x is Parens) { XmlForm(o, "parens", ns, new Cons(((Parens)x).Field1, null)); return; }
            if (x is Seq) { XmlForm(o, "sequence", ns, ((Seq)x).Field1); return; }
            if (x is Progn) { XmlForm(o, "program", ns, ((Progn)x).Field1); return; }
            if (x is SList) { XmlForm(o, "sequence", ns, ((SList)x).Field1); return; }
            if (x is SMat) {
                Mcd.MatVal m = McdRun.values.as_matrix(((SMat)x).Field1);
                // The format lists a matrix's cells column by column.
                o.Add("<ml:matrix rows=\"" + m.Rows + "\" cols=\"" + m.Cols + "\"" + ns + ">");
                // A 2 by 2 matrix [[a, b], [c, d]] is written as a, c, b, d.
                for (int j = 0; j < m.Cols; j++) {
                    for (int i = 0; i < m.Rows; i++) EmitXml(o, m.get(i, j));
                }
                o.Add("</ml:matrix>");
                return;
            }
            if (x is SLam) {
                o.Add("<ml:lambda" + ns + ">");
                XmlForm(o, "boundVars", "", ((SLam)x).Field1);
                EmitXml(o, ((SLam)x).Field2);
                o.Add("</ml:lambda>");
                return;
            }
            if (!(x is App)) throw NoForm(XML.singleton, x);
            object op = Op(x);
            Cons args = (Cons)((App)x).Field2;
            if (op is T_MC_DEFINE || op is T_MC_ASSIGN || op is T_MC_GLOBAL) {
                // A T_MC_GLOBAL definition uses the globalDefine element; T_MC_DEFINE and
                // T_MC_ASSIGN both use define.
                o.Add("<ml:" + (op is T_MC_GLOBAL ? "globalDefine" : "define") + ns + ">");
                object lhs = args.Field1;
                if (lhs is App && !(Op(lhs) is T_SUB1 || Op(lhs) is T_SUB2)) {
                    o.Add("<ml:function>");
                    EmitXml(o, ((App)lhs).Field1);
                    // For a function definition such as f(x) := e, the name is followed by its
                    // parameters as boundVars inside the function element, and the right side
                    // follows.
                    XmlForm(o, "boundVars", "", ((App)lhs).Field2);
                    o.Add("</ml:function>");
                } else {
                    EmitXml(o, lhs);
                }
                foreach (object a in Items(args.Field2)) EmitXml(o, a);
                o.Add("</ml:" + (op is T_MC_GLOBAL ? "globalDefine" : "define") + ">");
                return;
            }
            string name;
            o.Add("<ml:apply" + ns + ">");
            // A mapped operator becomes an empty element naming it; T_APPLY takes its function
            // from the first argument and drops it from the arguments; any other head is emitted
            // as an element.
            if (op != null && XmlOps.TryGetValue(op.GetType(), out name)) o.Add("<ml:" + name + "/>");
            else if (op is T_APPLY) { EmitXml(o, args.Field1); args = (Cons)args.Field2; }
            else EmitXml(o, ((App)x).Field1);
            // A function of several arguments takes them as one sequence.
            bool seq = op == null || !XmlOps.ContainsKey(op.GetType());
            // f(a, b) gives the function element followed by one sequence element holding a and b,
            // while f(a) puts a directly after it; mapped operators take their operands directly
            // whatever their count.
            if (seq && args != null && args.Field2 != null) XmlForm(o, "sequence", "", args);
            else foreach (object a in Items(args)) EmitXml(o, a);
            o.Add("</ml:apply>");
        }

        static void XmlForm(List<string> o, string name, string ns, object items)
        {
            // The ns argument is non-empty only when the caller is writing the first element, so
            // nested groups carry no namespace declaration.
            o.Add("<ml:" + name + ns + ">");
            foreach (object a in Items(items)) EmitXml(o, a);
            o.Add("</ml:" + name + ">");
        }
    }
}
