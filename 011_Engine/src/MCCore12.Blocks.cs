// 009's namespace Hashtable would hide System.Collections.Hashtable in the engine's files.
extern alias efi;

namespace Engine
{
    using System;
    using System.Collections;
    using alnerex;
    using utl_mgd;
    using Mcd;

    /// <summary>
    /// The forms the Scan marks, which front12's compile-expr hands to the core.
    /// A solve block, (solveblock (constraint...) (Find x y...)): each constraint, (= lhs rhs) or
    /// &lt; &lt;= &gt; &gt;=, is lhs - rhs of kind E, L or G as a function of the unknowns, whose guesses are
    /// their values where the block stands; Find, MinErr, (Minimize f x...) and (Maximize f x...)
    /// are 025's op_find, op_minerr, op_minimize and op_maximize, with the options TOL and CTOL.
    /// A symbolic evaluation, (symeval (symbolic (keyword...) e)), or definition, (define-symeval
    /// target e (keyword...)) and define1-symbolic, define-only-symbolic alike: e, with the values of
    /// the names the worksheet defines put in, goes to 009's evaluator (default_symbolic_evaluator);
    /// a number comes back as the value, anything else as a SymbolicValue of its RL form.
    /// </summary>
    public partial class MCCore12
    {
        static readonly string[] s_symbolic_definitions = { "define-symeval", "define1-symbolic", "define-only-symbolic" };

        public bool IsSymbolicDefinition(object x)
        {
            return x is PCons && Array.IndexOf(s_symbolic_definitions, Name(((PCons)x).hd)) >= 0;
        }

        public bool IsBlock(Scan scan, object x)
        {
            return (Named(((PCons)x).hd, "solveblock") || Named(((PCons)x).hd, "symeval") || IsSymbolicDefinition(x))
                && Scan.HasFlag((int)((PCons)scan.DoScan(x)).hd, Scan.HAS_SOLVE_BLOCK | Scan.HAS_SYM | Scan.HAS_EMBEDDED_OR_AGG);
        }

        /// <summary>The form as front12 compiles an expression: a function of (env locals).</summary>
        public Function CompileBlock(PCons x, Function compile)
        {
            if (Named(x.hd, "solveblock")) {
                PCons call = (PCons)x.tl.tl.hd;
                ArrayList ops = new ArrayList(), sides = new ArrayList();
                for (PCons c = (PCons)x.tl.hd; c != null; c = c.tl) {
                    PCons k = (PCons)c.hd;
                    ops.Add(Name(k.hd));
                    sides.Add(new Function[] { (Function)compile.Invoke1(k.tl.hd), (Function)compile.Invoke1(k.tl.tl.hd) });
                }
                return new Compiled((env, locals) => Solve(env, locals, Name(call.hd), call.tl, ops, sides));
            }
            PCons s = x.tl.hd as PCons;
            object e = IsSymbolicDefinition(x) ? x.tl.tl.hd : s != null && Named(s.hd, "symbolic") ? s.tl.tl.hd : x.tl.hd;
            return new Compiled((env, locals) => Symbolic(env, locals, e));
        }

        class Compiled : FunctionBase
        {
            readonly Func<depman.Environment, IDictionary, object> m_f;
            public Compiled(Func<depman.Environment, IDictionary, object> f) { m_f = f; }
            public override object Invoke(object[] args) { return m_f((depman.Environment)args[0], (IDictionary)args[1]); }
        }

        static Mpl.Run.Function Fn(Func<object, object> f)
        {
            return Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(f), 1);
        }

        object Solve(depman.Environment env, IDictionary locals, string solver, PCons args, ArrayList ops, ArrayList sides)
        {
            solver = solver.ToLowerInvariant();
            bool optimize = solver == "minimize" || solver == "maximize";
            ArrayList unknowns = Names(optimize ? args.tl : args);
            object[] guess = new object[unknowns.Count], cons = new object[ops.Count], kinds = new object[ops.Count];
            for (int i = 0; i < guess.Length; i++) guess[i] = Lookup(env, locals, (string)unknowns[i]);
            for (int i = 0; i < cons.Length; i++) {
                string op = (string)ops[i];
                if (op != "=" && op != "<" && op != "<=" && op != ">" && op != ">=") throw new Condition("not_a_constraint", op);
                kinds[i] = new StrVal(op == "=" ? "E" : op[0] == '<' ? "L" : "G");
                Function[] f = (Function[])sides[i];
                cons[i] = Fn(t => {
                    Hashtable l = locals == null ? new Hashtable() : new Hashtable(locals);
                    for (int j = 0; j < guess.Length; j++) l[unknowns[j]] = guess.Length == 1 ? t : ((object[])t)[j];
                    return JalneNex.values.constraint(f[0].Invoke2(env, l), f[1].Invoke2(env, l));
                });
            }
            object g = guess.Length == 1 ? guess[0] : guess;
            NumVal tol = new NumVal((double)Setting(env, "TOL", typeof(double))), ctol = new NumVal((double)Setting(env, "CTOL", typeof(double)));
            if (solver == "find") return JalneNex.values.op_find(null, tol, ctol, g, cons, kinds);
            if (solver == "minerr") return JalneNex.values.op_minerr(null, tol, ctol, g, cons, kinds);
            if (!optimize) throw new Condition("not_a_solve_block_function", solver);
            string objective = Name(args.hd);
            Mpl.Run.Function obj = Fn(t => Call(env, locals, objective, PCons.FromArray(t as object[] ?? new object[] { t }, 0)));
            return solver == "minimize" ? JalneNex.values.op_minimize(null, tol, ctol, g, cons, kinds, obj)
                : JalneNex.values.op_maximize(null, tol, ctol, g, cons, kinds, obj);
        }

        object Symbolic(depman.Environment env, IDictionary locals, object e)
        {
            object r = efi::EfiSymbolics.values.psymeval(efi::EfiSymbolics.values.default_symbolic_evaluator, ToSymbolic(env, locals, e));
            if (r is SolteBex.SAxiomTop) r = SolteBex.values.parseAxiomTop(((SolteBex.SAxiomTop)r).Field1);
            MplPrelude.Just n = efi::EfiSymbolics.values.maybe_to_numeric(r) as MplPrelude.Just;
            if (n != null) return n.Field1;
            string rl = (string)EfiSymbolicsEmitter.values.emitToString(EfiSymbolicsEmitter.values.emitExpression(DorroNia.RL.singleton, r));
            return new Mathcad.Automation.SymbolicValue(m_interpreter.read(rl));
        }

        /// <summary>An RL form as the symbolic bridge's tree, a name the worksheet defines by its value.</summary>
        object ToSymbolic(depman.Environment env, IDictionary locals, object x)
        {
            PCons c = x as PCons;
            if (c == null) {
                string name = x is Symbol ? Name(x) : null;
                if (name == null) return efi::EfiSymbolics.values.to_symbolic(Constant(x));
                if (locals != null && locals.Contains(name) || env.Lookup(name) != null) return efi::EfiSymbolics.values.to_symbolic(Lookup(env, locals, name));
                return new SolteBex.Literal(Token(name, false));
            }
            object[] a = c.tl == null ? new object[0] : c.tl.ToArray();
            Mpl.Run.Cons args = null;
            for (int i = a.Length - 1; i >= 0; i--) args = new Mpl.Run.Cons(ToSymbolic(env, locals, a[i]), args);
            return new SolteBex.App(new SolteBex.Literal(Token(Name(c.hd), a.Length == 1)), args);
        }

        /// <summary>The token of an RL name or operator; - with one operand is the negation.</summary>
        static object Token(string name, bool unary)
        {
            Mpl.Run.Cons t = (Mpl.Run.Cons)DorroNia.values.lex(DorroNia.RL.singleton, name);
            if (unary && t.Field1 is DorroNia.T_MINUS) return DorroNia.T_NEG.singleton;
            return t.Field2 == null ? t.Field1 : new DorroNia.Id(name);
        }
    }
}
