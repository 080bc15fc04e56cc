/*
 * Runs analyzed Lisp forms as a tree of Expression nodes. Each constructor takes the analysis-time
 * Env and the form's argument list, analyzes the subforms, and reports malformed input through
 * Module1.dl, which throws a Condition. execute later walks the tree against a runtime Env whose
 * nesting must match the one used during analysis; LambdaExpr and Closure build both frames from
 * the same ArgSpec to keep that true. ApplyExpr is the call path, with a per-node cache of an
 * emitted delegate.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Engine;
using utl_mgd;

namespace alnerex
{
    /// <summary>
    /// An analyzed form, run against a runtime frame (null at top level).
    /// </summary>
    [Serializable]
    abstract class Expression
    {
        public abstract Object execute(Env env);

        /// <summary>
        /// Only null and a boxed false count as false, so 0 or an empty string tests true.
        /// </summary>
        public static bool is_true(Object v)
        {
            return v != null && !(v is bool && !(bool)v);
        }

        /// <summary>
        /// Each form is analyzed in list order against the same env; a null list gives an empty
        /// array.
        /// </summary>
        public static Expression[] analyze_all(Analyzer a, Env env, PCons forms)
        {
            List<Expression> r = new List<Expression>();
            for (; forms != null; forms = forms.tl)
                r.Add(a.analyze(forms.hd, env));
            return r.ToArray();
        }
    }

    /// <summary>
    /// A lexical variable: frame level outward from the current one, and slot index in it.
    /// </summary>
    [Serializable]
    class LocalVar : Expression
    {
        public Symbol symbol;
        public int level;
        public int index;

        public LocalVar(Symbol s, int l, int i)
        {
            symbol = s;
            level = l;
            index = i;
        }

        /// <summary>
        /// The level and index come from the analysis Env, so the runtime env must have the same
        /// frame nesting as that Env.
        /// </summary>
        public override Object execute(Env env) { return env.lookup(this); }
    }

    /// <summary>
    /// A symbol's global value; reading an unbound symbol raises unbound_variable.
    /// </summary>
    [Serializable]
    class GlobalVar : Expression
    {
        public Symbol symbol;

        public GlobalVar(Symbol s) { symbol = s; }

        public override Object execute(Env env)
        {
            // Binding is checked instead of the value being null, because null (nil) is a valid
            // bound value; dl throws, so an unbound symbol never reaches get_value.
            if (!symbol.is_bound())
                Module1.dl("unbound_variable\t" + symbol);
            return symbol.get_value();
        }
    }

    [Serializable]
    class QuoteExpr : Expression
    {
        /// <summary>
        /// The same object is returned on every execution, so changing it in place changes every
        /// later result.
        /// </summary>
        Object m_value;
        public QuoteExpr(Object o) { m_value = o; }
        public override Object execute(Env env) { return m_value; }
    }

    /// <summary>(setf place value ...): assigns each pair in turn and gives the last value.</summary>
    [Serializable]
    class SetfExpr : Expression
    {
        Expression[] m_places;
        Expression[] m_values;

        public SetfExpr(Analyzer a, Env env, PCons args)
        {
            List<Expression> places = new List<Expression>(), values = new List<Expression>();
            // Steps two forms at a time; for an odd count the check below raises on args.tl ==
            // null before args.tl.tl is read.
            for (; args != null; args = args.tl.tl)
            {
                Symbol s = args.hd as Symbol;
                if (s == null || args.tl == null)
                    Module1.dl("bad setf: ", args);
                // execute treats each place as either a LocalVar or a GlobalVar, so places are
                // restricted to symbols.
                places.Add(a.analyze(s, env));
                values.Add(a.analyze(args.tl.hd, env));
            }
            m_places = places.ToArray();
            m_values = values.ToArray();
        }

        public override Object execute(Env env)
        {
            Object v = null;
            for (int i = 0; i < m_places.Length; i++)
            {
                // Values are computed pair by pair, so later pairs see earlier assignments: (setf
                // a 1 b a) sets b to 1 and gives 1.
                v = m_values[i].execute(env);
                LocalVar l = m_places[i] as LocalVar;
                // lookup returns a reference to the slot, so assigning to it writes into the
                // frame.
                if (l != null)
                    env.lookup(l) = v;
                else
                    ((GlobalVar)m_places[i]).symbol.set_value(v);
            }
            // An empty setf gives nil.
            return v;
        }
    }

    /// <summary>
    /// A macro: its expander gets the unevaluated argument forms and returns the form to analyze.
    /// </summary>
    [Serializable]
    class MacroExpr
    {
        /// <summary>
        /// Not an Expression itself; it is stored as a symbol's global value and passes argument
        /// forms straight to the expander.
        /// </summary>
        Function m_expander;
        public MacroExpr(Function expander) { m_expander = expander; }
        public Object Invoke(Object[] args) { return m_expander.Invoke(args); }
    }

    /// <summary>(defmacro name (params) body...): binds name to a macro and gives name.</summary>
    [Serializable]
    class DefmacroExpr : Expression
    {
        Symbol m_name;
        LambdaExpr m_lambda;

        public DefmacroExpr(Analyzer a, Env env, PCons args)
        {
            m_name = args.hd as Symbol;
            if (m_name == null)
                Module1.dl("bad defmacro: ", args);
            // args.tl is the (params) body... part, handled exactly as a lambda.
            m_lambda = new LambdaExpr(a, env, args.tl);
        }

        public override Object execute(Env env)
        {
            // The closure is made at run time over the current env, so the macro exists only once
            // this defmacro has executed.
            m_name.set_value(new MacroExpr((Function)m_lambda.execute(env)));
            return m_name;
        }
    }

    /// <summary>(lambda (params) body...): gives a closure over the current frame.</summary>
    [Serializable]
    class LambdaExpr : Expression
    {
        ArgSpec m_spec;
        Expression m_body;

        public LambdaExpr(Analyzer a, Env env, PCons args)
        {
            if (args == null)
                Module1.dl("bad lambda");
            // ArgSpec parses the parameter list; the same spec later binds call arguments in
            // Closure.
            m_spec = new ArgSpec(a, args.hd);
            // The body is analyzed in a frame holding the parameters, mirroring the frame
            // Closure.Invoke builds.
            m_body = PrognExpr.NewPrognExpr(a, new Env(env, m_spec.@params()), args.tl);
        }

        /// <summary>
        /// Each execution captures the env current at that moment, yielding a new closure.
        /// </summary>
        public override Object execute(Env env) { return new Closure(m_spec, m_body, env); }
    }

    [Serializable]
    class Closure : FunctionBase
    {
        ArgSpec m_spec;
        Expression m_body;
        Env m_env;

        public Closure(ArgSpec spec, Expression body, Env env)
        {
            m_spec = spec;
            m_body = body;
            m_env = env;
        }

        public override Object Invoke(Object[] args)
        {
            // A fresh frame per call keeps recursive or repeated calls from sharing parameter
            // slots; its parent is the captured env, not the caller's.
            return m_body.execute(new Env(m_env, m_spec.bind(args)));
        }

        public override String ToString() { return "alnerex.Closure: " + m_spec; }
    }

    [Serializable]
    class IfExpr : Expression
    {
        Expression m_test, m_then, m_else;

        public IfExpr(Analyzer a, Env env, PCons args)
        {
            // At least a test and a then form are required.
            if (args == null || args.tl == null)
                Module1.dl("bad if: ", args);
            m_test = a.analyze(args.hd, env);
            m_then = a.analyze(args.tl.hd, env);
            // The else part is an implicit progn: (if x a) gives nil when x is false, and several
            // else forms run in order.
            m_else = PrognExpr.NewPrognExpr(a, env, args.tl.tl);
        }

        public override Object execute(Env env)
        {
            // Only the chosen branch is executed.
            return is_true(m_test.execute(env)) ? m_then.execute(env) : m_else.execute(env);
        }
    }

    [Serializable]
    class PrognExpr : Expression
    {
        Expression[] m_body;

        PrognExpr(Expression[] body) { m_body = body; }

        /// <summary>An empty body gives nil, a single form stands for itself.</summary>
        public static Expression NewPrognExpr(Analyzer a, Env env, PCons body)
        {
            // For example () gives nil, (f) gives f's own expression, and (f g) gives a PrognExpr
            // of two.
            if (body == null)
                return new QuoteExpr(null);
            if (body.tl == null)
                return a.analyze(body.hd, env);
            return new PrognExpr(analyze_all(a, env, body));
        }

        public override Object execute(Env env)
        {
            Object v = null;
            // m_body always has at least two forms here, since NewPrognExpr handles shorter bodies
            // itself.
            for (int i = 0; i < m_body.Length; i++)
                v = m_body[i].execute(env);
            return v;
        }
    }

    [Serializable]
    class CarExpr : Expression
    {
        protected Expression m_arg;

        public CarExpr(Analyzer a, Env env, PCons args)
        {
            // Exactly one argument; the null test comes first so args.tl is not read from null.
            if (args == null || args.tl != null)
                Module1.dl("bad arguments: ", args);
            m_arg = a.analyze(args.hd, env);
        }

        protected PCons list(Env env)
        {
            Object v = m_arg.execute(env);
            // null is the empty list, so car and cdr of nil give nil.
            if (v != null && !(v is PCons))
                Module1.dl("not_a_list\t", v);
            // The cast cannot fail here because dl throws for any non-list.
            return (PCons)v;
        }

        public override Object execute(Env env)
        {
            PCons c = list(env);
            return c == null ? null : c.hd;
        }
    }

    [Serializable]
    class CdrExpr : CarExpr
    {
        /// <summary>
        /// Argument checking and list reading are inherited; only the half returned differs.
        /// </summary>
        public CdrExpr(Analyzer a, Env env, PCons args) : base(a, env, args) { }

        public override Object execute(Env env)
        {
            PCons c = list(env);
            return c == null ? null : c.tl;
        }
    }

    /// <summary>(unwind-protect form cleanup...): cleanup runs however form ends.</summary>
    [Serializable]
    class UnwindProtectExpr : Expression
    {
        Expression m_form, m_cleanup;

        public UnwindProtectExpr(Analyzer a, Env env, PCons args)
        {
            if (args == null)
                Module1.dl("bad unwind-protect");
            m_form = a.analyze(args.hd, env);
            m_cleanup = PrognExpr.NewPrognExpr(a, env, args.tl);
        }

        public override Object execute(Env env)
        {
            try
            {
                // The form's value is returned after cleanup; cleanup's value is discarded, and an
                // exception thrown by cleanup replaces the form's.
                return m_form.execute(env);
            }
            finally
            {
                m_cleanup.execute(env);
            }
        }
    }

    /// <summary>
    /// (handler-case form (name (var) body...) ...): a clause catches a condition of its name;
    /// error and condition catch every error. var, if given, is bound to the error.
    /// </summary>
    [Serializable]
    class HandlerCaseExpr : Expression
    {
        Expression m_form;
        string[] m_names;
        bool[] m_binds;
        Expression[] m_bodies;

        public HandlerCaseExpr(Analyzer a, Env env, PCons args)
        {
            if (args == null)
                Module1.dl("bad handler-case");
            m_form = a.analyze(args.hd, env);
            // Clauses are counted first so the three parallel arrays are sized once and indexed by
            // clause.
            int n = PCons.length(args.tl);
            m_names = new string[n];
            m_binds = new bool[n];
            m_bodies = new Expression[n];
            int i = 0;
            for (PCons c = args.tl; c != null; c = c.tl, i++)
            {
                PCons clause = c.hd as PCons;
                // A clause must be (name vars body...) where vars is nil or a list.
                if (clause == null || !(clause.hd is Symbol) || clause.tl == null || (clause.tl.hd != null && !(clause.tl.hd is PCons)))
                    Module1.dl("bad handler-case clause: ", c.hd);
                PCons vars = clause.tl.hd as PCons;
                m_names[i] = clause.hd.ToString();
                // A clause with a vars list gets a one-slot frame holding the exception; one
                // without runs in env directly.
                m_binds[i] = vars != null;
                m_bodies[i] = PrognExpr.NewPrognExpr(a, vars != null ? new Env(env, vars) : env, clause.tl.tl);
            }
        }

        public override Object execute(Env env)
        {
            try
            {
                return m_form.execute(env);
            }
            catch (Exception e)
            {
                // Unwraps exceptions from reflective calls so the Condition inside them is
                // matched.
                while (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Condition c = e as Condition;
                // Clauses are tried in order and the first match wins; error and condition also
                // match non-Condition exceptions.
                for (int i = 0; i < m_names.Length; i++)
                {
                    if (m_names[i] == "error" || m_names[i] == "condition" || (c != null && c.Name == m_names[i]))
                        return m_bodies[i].execute(m_binds[i] ? new Env(env, new Object[] { e }) : env);
                }
                // Rethrows the exception as caught, not the unwrapped one, keeping its stack
                // trace.
                throw;
            }
        }
    }

    /// <summary>(ignore-errors body...): nil when body raises.</summary>
    [Serializable]
    class IgnoreErrorsExpr : Expression
    {
        Expression m_body;

        public IgnoreErrorsExpr(Analyzer a, Env env, PCons args)
        {
            m_body = PrognExpr.NewPrognExpr(a, env, args);
        }

        public override Object execute(Env env)
        {
            try
            {
                // Every Exception is caught, including Conditions raised by dl; an empty body also
                // gives nil.
                return m_body.execute(env);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A call: the head evaluates to a Function, the arguments left to right. A function that can
    /// emit its call is run through a compiled delegate, kept for the last function seen.
    /// </summary>
    [Serializable]
    class ApplyExpr : Expression
    {
        /// <summary>
        /// Kept only to name the head in the not_a_function error.
        /// </summary>
        Object m_head;
        Expression m_f;
        Expression[] m_args;
        /// <summary>
        /// Not serialized, so it is null after loading and gets rebuilt on the first call.
        /// </summary>
        [NonSerialized] Object[] m_compiled; // { function, delegate or null }

        public ApplyExpr(Analyzer a, Env env, Object head, PCons args)
        {
            m_head = head;
            m_f = a.analyze(head, env);
            m_args = analyze_all(a, env, args);
        }

        public override Object execute(Env env)
        {
            // The head is evaluated before the arguments, and a new argument array is filled each
            // call.
            Object o = m_f.execute(env);
            Function f = o as Function;
            if (f == null)
                Module1.dl("not_a_function\t" + PCons._ToString(m_head));
            Object[] args = new Object[m_args.Length];
            for (int i = 0; i < args.Length; i++)
                args[i] = m_args[i].execute(env);

            // Only GenCall functions whose argument count is below the length of CodeGen.s_dtype
            // take the compiled path.
            if (f is GenCall && args.Length < CodeGen.s_dtype.Length)
            {
                // Copying the field to a local means the check and the call use the same pair.
                Object[] c = m_compiled;
                // Keyed by function identity; a null delegate is cached too, so a function that
                // cannot be emitted uses Invoke without retrying. Arity needs no check because
                // m_args.Length is fixed for this node.
                if (c == null || c[0] != f)
                    m_compiled = c = new Object[] { f, CodeGen.GenDelegate(f, args.Length) };
                if (c[1] != null)
                    return call((Delegate)c[1], args);
            }
            return f.Invoke(args);
        }

        static Object call(Delegate d, Object[] a)
        {
            // The delegate is cast to the Func type of the argument count; default covers six
            // arguments.
            switch (a.Length)
            {
                case 0: return ((Func0)d)();
                case 1: return ((Func1)d)(a[0]);
                case 2: return ((Func2)d)(a[0], a[1]);
                case 3: return ((Func3)d)(a[0], a[1], a[2]);
                case 4: return ((Func4)d)(a[0], a[1], a[2], a[3]);
                case 5: return ((Func5)d)(a[0], a[1], a[2], a[3], a[4]);
                default: return ((Func6)d)(a[0], a[1], a[2], a[3], a[4], a[5]);
            }
        }
    }
}
