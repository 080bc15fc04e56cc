// Stand-in for the outside symbolic algebra engines that the symbolic bridge (009, Elveno.Symbolics)
// drives: the MuPAD kernel, its default evaluator, and an Axiom interpreter. A plain stand-in, not a
// computer algebra system: it reads the infix text the bridge sends (MuPAD, or Axiom's
// output1d(...) form), simplifies for real what plain arithmetic can (sums and products are
// flattened, their numbers folded and like terms collected; powers, comparisons, logic and the
// elementary functions of numbers are evaluated; toBool decides numbers and truth values) and writes
// the result back in the engine's canonical text: MuPAD's reply text, or an Axiom transcript
// "(n) result  Type: ...". Anything else it cannot read (procedures, lambdas) is refused.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

/// <summary>The MuPAD kernel: one input (statements split by ';'), the last one's result as text.</summary>
public static class MuPadKernel
{
    public static string Evaluate(string input)
    {
        return SymbolicEngine.Run(input, false);
    }
}

/// <summary>The Axiom interpreter: each input is one numbered step of its session transcript.</summary>
public static class AxiomInterpreter
{
    static int step;

    public static string Run(string input)
    {
        string r = SymbolicEngine.Run(input, true);
        int n;
        // The step number is shared by all callers in the process, while real Axiom numbers steps
        // per session.
        lock (typeof(AxiomInterpreter)) n = ++step;
        // The type line is always Expression(Integer) in this stub; real Axiom prints the type of
        // each result, such as Boolean for true.
        return "   (" + n + ")  " + r + "\n" + new string(' ', 40) + "Type: Expression(Integer)";
    }
}

public sealed class SymbolicEngine
{
    sealed class E
    {
        public readonly string Head;    // "num", "sym", "str" or an operator / function name
        public readonly double Num;
        public readonly string Name;
        public readonly List<E> Args;
        public E(double n) { Head = "num"; Num = n; }
        public E(string kind, string name) { Head = kind; Name = name; }
        public E(string head, List<E> args) { Head = head; Args = args; }
        public bool IsNum { get { return Head == "num"; } }
        public bool IsBool { get { return Head == "sym" && (Name == "TRUE" || Name == "FALSE"); } }
    }

    static readonly string[] Ops = { "<>", "~=", "<=", ">=", "**", "+", "-", "*", "/", "^", "(", ")", ",", "[", "]", "=", "<", ">", ";" };
    static readonly Dictionary<string, Func<double, double>> Fns = new Dictionary<string, Func<double, double>> {
        { "sin", Math.Sin }, { "cos", Math.Cos }, { "tan", Math.Tan }, { "exp", Math.Exp }, { "ln", Math.Log },
        { "sqrt", Math.Sqrt }, { "abs", Math.Abs }, { "arcsin", Math.Asin }, { "arccos", Math.Acos }, { "arctan", Math.Atan },
        { "sinh", Math.Sinh }, { "cosh", Math.Cosh }, { "tanh", Math.Tanh }, { "floor", Math.Floor }, { "ceil", Math.Ceiling },
        { "round", x => Math.Round(x, MidpointRounding.AwayFromZero) }, { "trunc", Math.Truncate } };
    // Axiom's names of the same functions and constants.
    static readonly Dictionary<string, string> AxiomIn = new Dictionary<string, string> {
        { "log", "ln" }, { "asin", "arcsin" }, { "acos", "arccos" }, { "atan", "arctan" }, { "%pi", "PI" }, { "%e", "E" },
        { "%i", "I" }, { "true", "TRUE" }, { "false", "FALSE" } };

    readonly bool axiom;
    readonly List<string> toks = new List<string>();
    int pos;

    SymbolicEngine(string text, bool axiom)
    {
        this.axiom = axiom;
        for (int i = 0; i < text.Length;) {
            char c = text[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            int s = i;
            if (char.IsDigit(c) || c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])) {
                while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.' && !(i + 1 < text.Length && text[i + 1] == '.'))) i++;
                if (i + 1 < text.Length && (text[i] == 'e' || text[i] == 'E') && (char.IsDigit(text[i + 1]) || "+-".IndexOf(text[i + 1]) >= 0)) {
                    for (i += 2; i < text.Length && char.IsDigit(text[i]); i++) {}
                }
            } else if (char.IsLetter(c) || c == '_' || c == '%') {
                for (i++; i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'); i++) {}
            } else if (c == '"') {
                for (i++; i < text.Length && text[i] != '"'; i++) if (text[i] == '\\') i++;
                i++;
            } else {
                string op = Ops.FirstOrDefault(o => string.CompareOrdinal(text, i, o, 0, o.Length) == 0);
                if (op == null) throw new FormatException("symbolic engine: cannot read '" + c + "'");
                i += op.Length;
            }
            toks.Add(text.Substring(s, Math.Min(i, text.Length) - s));
        }
    }

    public static string Run(string text, bool axiom)
    {
        SymbolicEngine p = new SymbolicEngine(text, axiom);
        E last = null;
        do { last = Simplify(p.Expr(0)); } while (p.Take(";"));
        if (p.pos < p.toks.Count) throw new FormatException("symbolic engine: unexpected '" + p.toks[p.pos] + "'");
        if (axiom && last.Head == "output1d" && last.Args.Count == 1) last = last.Args[0];
        return Print(last, axiom, 0);
    }

    // ---- reading: precedence climbing ----

    string Peek { get { return pos < toks.Count ? toks[pos] : null; } }
    bool Take(string t) { if (Peek != t) return false; pos++; return true; }
    void Need(string t) { if (!Take(t)) throw new FormatException("symbolic engine: expected '" + t + "'"); }

    static int Prec(string op)
    {
        switch (op) {
            case "or": return 1;
            case "and": return 2;
            case "=": case "<>": case "~=": case "<": case ">": case "<=": case ">=": return 4;
            case "+": case "-": return 5;
            case "*": case "/": return 6;
            case "^": case "**": return 8;
            default: return -1;
        }
    }

    static E Call(string head, params E[] args) { return new E(head, args.ToList()); }

    E Expr(int min)
    {
        E left;
        if (Take("-")) left = Call("*", new E(-1), Expr(7));
        else if (Take("not")) left = Call("not", Expr(3));
        else left = Primary();
        for (int p; Peek != null && (p = Prec(Peek)) > min;) {
            string op = toks[pos++];
            E right = Expr(p == 8 ? p - 1 : p);
            if (op == "-") left = Call("+", left, Call("*", new E(-1), right));
            else if (op == "/") left = Call("*", left, Call("^", right, new E(-1)));
            else left = Call(op == "**" ? "^" : op == "~=" ? "<>" : op, left, right);
        }
        return left;
    }

    List<E> Items(string close)
    {
        List<E> r = new List<E>();
        if (!Take(close)) {
            do r.Add(Expr(0)); while (Take(","));
            Need(close);
        }
        return r;
    }

    E Primary()
    {
        string t = Peek;
        if (t == null) throw new FormatException("symbolic engine: unexpected end");
        pos++;
        if (t == "(") { E e = Expr(0); Need(")"); return e; }
        if (t == "[") return new E("list", Items("]"));
        if (t[0] == '"') return new E("str", t);
        if (char.IsDigit(t[0]) || t[0] == '.') return new E(double.Parse(t, CultureInfo.InvariantCulture));
        // Procedure text is refused here, unlike MuPAD, which reads proc ... begin ... end_proc
        // definitions.
        if (!(char.IsLetter(t[0]) || t[0] == '_' || t[0] == '%') || t == "proc" || t == "begin") {
            throw new FormatException("symbolic engine: cannot evaluate '" + t + "'");
        }
        string name = axiom && AxiomIn.ContainsKey(t) ? AxiomIn[t] : t;
        return Take("(") ? new E(name, Items(")")) : new E("sym", name);
    }

    // ---- simplifying ----

    static E Bool(bool b) { return new E("sym", b ? "TRUE" : "FALSE"); }

    /// <summary>A term as coefficient times the rest (null rest for a number).</summary>
    static KeyValuePair<double, E> Split(E t)
    {
        if (t.IsNum) return new KeyValuePair<double, E>(t.Num, null);
        if (t.Head == "*" && t.Args[0].IsNum) {
            List<E> rest = t.Args.Skip(1).ToList();
            return new KeyValuePair<double, E>(t.Args[0].Num, rest.Count == 1 ? rest[0] : new E("*", rest));
        }
        return new KeyValuePair<double, E>(1, t);
    }

    static E Simplify(E e)
    {
        if (e.Args == null) return e;
        List<E> a = e.Args.Select(Simplify).ToList();
        switch (e.Head) {
            case "+": return Sum(a);
            case "*": return Product(a);
            case "^":
                // Numbers are doubles here, so 3^(-1) folds to 0.3333333333333333, whereas MuPAD
                // and Axiom keep the exact rational 1/3.
                if (a[0].IsNum && a[1].IsNum && IsFinite(Math.Pow(a[0].Num, a[1].Num))) return new E(Math.Pow(a[0].Num, a[1].Num));
                if (a[1].IsNum && a[1].Num == 0) return new E(1);
                if (a[1].IsNum && a[1].Num == 1 || a[0].IsNum && a[0].Num == 1) return a[0];
                if (a[0].Head == "^" && a[0].Args[1].IsNum && a[1].IsNum && a[1].Num == Math.Floor(a[1].Num)) {
                    return Simplify(Call("^", a[0].Args[0], new E(a[0].Args[1].Num * a[1].Num)));
                }
                break;
            case "=": case "<>":
                if (a[0].IsNum && a[1].IsNum || Print(a[0], false, 0) == Print(a[1], false, 0)) {
                    bool eq = a[0].IsNum && a[1].IsNum ? a[0].Num == a[1].Num : true;
                    return Bool(e.Head == "=" ? eq : !eq);
                }
                break;
            case "<": case ">": case "<=": case ">=":
                if (a[0].IsNum && a[1].IsNum) {
                    double x = a[0].Num, y = a[1].Num;
                    return Bool(e.Head == "<" ? x < y : e.Head == ">" ? x > y : e.Head == "<=" ? x <= y : x >= y);
                }
                break;
            case "and": case "or":
                if (a.All(x => x.IsBool)) return Bool(e.Head == "and" ? a.All(x => x.Name == "TRUE") : a.Any(x => x.Name == "TRUE"));
                break;
            case "not":
                if (a[0].IsBool) return Bool(a[0].Name == "FALSE");
                break;
            case "toBool":
                if (a[0].IsBool) return a[0];
                if (a[0].IsNum) return Bool(a[0].Num != 0);
                throw new InvalidOperationException("symbolic engine: cannot decide " + Print(a[0], false, 0));
            case "min": case "max":
                if (a.Count > 0 && a.All(x => x.IsNum)) return new E(e.Head == "min" ? a.Min(x => x.Num) : a.Max(x => x.Num));
                break;
            default:
                Func<double, double> f;
                // A function of a number is folded to a float here, so sin(1) becomes a decimal;
                // MuPAD and Axiom leave sin(1) exact and unevaluated.
                if (a.Count == 1 && a[0].IsNum && Fns.TryGetValue(e.Head, out f) && IsFinite(f(a[0].Num))) return new E(f(a[0].Num));
                break;
        }
        return new E(e.Head, a);
    }

    static bool IsFinite(double x) { return !double.IsNaN(x) && !double.IsInfinity(x); }

    static E Sum(List<E> a)
    {
        List<E> flat = a.SelectMany(x => x.Head == "+" ? x.Args : new List<E> { x }).ToList();
        double n = 0;
        List<string> keys = new List<string>();
        Dictionary<string, KeyValuePair<double, E>> terms = new Dictionary<string, KeyValuePair<double, E>>();
        foreach (E t in flat) {
            KeyValuePair<double, E> s = Split(t);
            if (s.Value == null) { n += s.Key; continue; }
            string k = Print(s.Value, false, 0);
            KeyValuePair<double, E> old;
            if (terms.TryGetValue(k, out old)) terms[k] = new KeyValuePair<double, E>(old.Key + s.Key, s.Value);
            else { terms[k] = s; keys.Add(k); }
        }
        List<E> r = new List<E>();
        foreach (string k in keys) {
            if (terms[k].Key != 0) r.Add(terms[k].Key == 1 ? terms[k].Value : Product(new List<E> { new E(terms[k].Key), terms[k].Value }));
        }
        if (n != 0 || r.Count == 0) r.Add(new E(n));
        return r.Count == 1 ? r[0] : new E("+", r);
    }

    static E Product(List<E> a)
    {
        List<E> flat = a.SelectMany(x => x.Head == "*" ? x.Args : new List<E> { x }).ToList();
        double n = 1;
        List<string> keys = new List<string>();
        Dictionary<string, KeyValuePair<E, E>> powers = new Dictionary<string, KeyValuePair<E, E>>();
        foreach (E f in flat) {
            if (f.IsNum) { n *= f.Num; continue; }
            E b = f.Head == "^" ? f.Args[0] : f, x = f.Head == "^" ? f.Args[1] : new E(1);
            string k = Print(b, false, 0);
            KeyValuePair<E, E> old;
            if (powers.TryGetValue(k, out old)) powers[k] = new KeyValuePair<E, E>(b, Sum(new List<E> { old.Value, x }));
            else { powers[k] = new KeyValuePair<E, E>(b, x); keys.Add(k); }
        }
        if (n == 0) return new E(0);
        List<E> r = new List<E>();
        foreach (string k in keys) {
            E p = Simplify(Call("^", powers[k].Key, powers[k].Value));
            if (!(p.IsNum && p.Num == 1)) {
                if (p.IsNum) n *= p.Num; else r.Add(p);
            }
        }
        if (n != 1 || r.Count == 0) r.Insert(0, new E(n));
        return r.Count == 1 ? r[0] : new E("*", r);
    }

    // ---- writing ----

    static readonly Dictionary<string, string> AxiomOut = new Dictionary<string, string> {
        { "ln", "log" }, { "arcsin", "asin" }, { "arccos", "acos" }, { "arctan", "atan" }, { "PI", "%pi" }, { "E", "%e" },
        { "I", "%i" }, { "TRUE", "true" }, { "FALSE", "false" }, { "<>", "~=" } };

    static string Name(string s, bool axiom) { return axiom && AxiomOut.ContainsKey(s) ? AxiomOut[s] : s; }

    static string Number(double x)
    {
        return x == Math.Floor(x) && Math.Abs(x) < 1e15 ? ((long)x).ToString(CultureInfo.InvariantCulture) : x.ToString("R", CultureInfo.InvariantCulture);
    }

    static string Print(E e, bool axiom, int ctx)
    {
        string s;
        int p;
        switch (e.Head) {
            case "num": s = Number(e.Num); p = e.Num < 0 ? 5 : 9; break;
            case "sym": s = Name(e.Name, axiom); p = 9; break;
            case "str": s = e.Name; p = 9; break;
            case "list": s = "[" + string.Join(", ", e.Args.Select(x => Print(x, axiom, 0))) + "]"; p = 9; break;
            case "+":
                StringBuilder sb = new StringBuilder(Print(e.Args[0], axiom, 5));
                foreach (E t in e.Args.Skip(1)) {
                    KeyValuePair<double, E> sp = Split(t);
                    if (sp.Key < 0) sb.Append(" - ").Append(Print(sp.Value == null ? new E(-sp.Key) : sp.Key == -1 ? sp.Value : Product(new List<E> { new E(-sp.Key), sp.Value }), axiom, 6));
                    else sb.Append(" + ").Append(Print(t, axiom, 6));
                }
                s = sb.ToString(); p = 5; break;
            case "*":
                List<E> num = new List<E>(), den = new List<E>();
                foreach (E f in e.Args) {
                    if (f.Head == "^" && f.Args[1].IsNum && f.Args[1].Num < 0) den.Add(f.Args[1].Num == -1 ? f.Args[0] : Call("^", f.Args[0], new E(-f.Args[1].Num)));
                    else num.Add(f);
                }
                bool neg = num.Count > 1 && num[0].IsNum && num[0].Num == -1;
                if (neg) num.RemoveAt(0);
                s = (neg ? "-" : "") + (num.Count == 0 ? "1" : string.Join("*", num.Select((x, i) => Print(x, axiom, i == 0 && !neg ? 5 : 6))))
                    + (den.Count == 0 ? "" : "/" + (den.Count == 1 ? Print(den[0], axiom, 7) : "(" + string.Join("*", den.Select(x => Print(x, axiom, 6))) + ")"));
                p = neg ? 5 : 6; break;
            case "^":
                if (e.Args[1].IsNum && e.Args[1].Num < 0) return Print(Call("*", e), axiom, ctx);
                s = Print(e.Args[0], axiom, 9) + "^" + Print(e.Args[1], axiom, 8); p = 8; break;
            case "=": case "<>": case "<": case ">": case "<=": case ">=": case "and": case "or":
                s = Print(e.Args[0], axiom, 5) + " " + Name(e.Head, axiom) + " " + Print(e.Args[1], axiom, 5); p = Prec(e.Head); break;
            case "not": s = "not " + Print(e.Args[0], axiom, 4); p = 3; break;
            default: s = Name(e.Head, axiom) + "(" + string.Join(", ", e.Args.Select(x => Print(x, axiom, 0))) + ")"; p = 9; break;
        }
        return p < ctx ? "(" + s + ")" : s;
    }
}
