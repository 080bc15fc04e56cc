using System;
using System.Collections;
using System.Text;
using Engine;
using AppException = Mpl.Run.AppException;
using utl_mgd;

namespace alnerex
{
    /// <summary>
    /// Static builtins, each public static method exported from package lisp under its own name.
    /// </summary>
    public class StandardBuiltins
    {
        /// <summary>The base symbol of a tagged or labeled symbol; anything else as it is.</summary>
        public static Object no_tag_or_labels(Object x)
        {
            TaggedSymbol t = x as TaggedSymbol;
            return t != null ? t.Base : x;
        }

        /// <summary>
        /// An error dictionary: "%errors" holds a one-element list with the error as an
        /// AppException (an AppException as it is, other errors and values by their text).
        /// </summary>
        public static Object ErrorDictFromObject(Object err)
        {
            Exception e = err as AppException;
            if (e == null)
                e = new AppException(err is Exception ? ((Exception)err).Message : PCons._ToString(err));
            ArrayList l = new ArrayList(1);
            l.Add(e);
            Hashtable d = new Hashtable();
            d["%errors"] = l;
            return d;
        }

        public static Object cons(Object a, Object b)
        {
            return new PCons(a, (PCons)b);
        }

        /// <summary>A copy of list a followed by list b (shared).</summary>
        public static Object append(Object a, Object b)
        {
            PCons r = (PCons)b;
            for (PCons c = PCons.reverse((PCons)a); c != null; c = c.tl)
                r = new PCons(c.hd, r);
            return r;
        }
    }

    /// <summary>(apply f a ... list): calls f with the a's followed by the elements of list.</summary>
    [Serializable]
    class ApplyFunction : FunctionBase
    {
        public override Object Invoke(Object[] args)
        {
            Function f = args.Length > 0 ? args[0] as Function : null;
            if (f == null || !(args[args.Length - 1] == null || args[args.Length - 1] is PCons))
                Module1.dl("bad arguments to apply: ", (Object)PCons.FromArray(args, 0));
            PCons spread = args.Length > 1 ? (PCons)args[args.Length - 1] : null;
            Object[] a = new Object[args.Length - 2 + PCons.length(spread)];
            Array.Copy(args, 1, a, 0, args.Length - 2 < 0 ? 0 : args.Length - 2);
            if (spread != null)
                spread.ToArray(a, args.Length - 2);
            return f.Invoke(a);
        }
    }

    /// <summary>(strcat x ...): the printed values joined, strings without quotes.</summary>
    [Serializable]
    class StrcatFunction : FunctionBase
    {
        public override Object Invoke(Object[] args)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Object o in args)
                sb.Append(o as string ?? PCons._ToString(o));
            return sb.ToString();
        }
    }

    /// <summary>
    /// + with sign 1, - with sign -1: the first argument, plus sign times each other one; (- x)
    /// negates. Integers stay integers (int while they fit); any floating argument gives double.
    /// </summary>
    [Serializable]
    class PlusFunction : FunctionBase
    {
        int m_sign;
        public PlusFunction(int sign) { m_sign = sign; }

        public override Object Invoke(Object[] args)
        {
            Object acc = 0;
            for (int i = 0; i < args.Length; i++)
                acc = add(acc, args[i], (i == 0 && args.Length > 1) ? 1 : m_sign);
            return acc;
        }

        static Object add(Object a, Object b, int sign)
        {
            if (!(b is IConvertible) || b is string || b is bool || b is char)
                Module1.dl("not_a_number\t", b);
            if (a is double || a is float || a is decimal || b is double || b is float || b is decimal)
                return Convert.ToDouble(a) + sign * Convert.ToDouble(b);
            long r = Convert.ToInt64(a) + sign * Convert.ToInt64(b);
            if (r >= int.MinValue && r <= int.MaxValue)
                return (int)r;
            return r;
        }
    }

    /// <summary>
    /// (signal name arg ...): raises the condition name with the arguments; an error object given
    /// as name is raised again.
    /// </summary>
    [Serializable]
    class SignalFunction : FunctionBase
    {
        public override Object Invoke(Object[] args)
        {
            if (args.Length == 0 || args[0] == null)
                Module1.dl("bad arguments to signal");
            if (args[0] is Exception)
                throw (Exception)args[0];
            Object[] rest = new Object[args.Length - 1];
            Array.Copy(args, 1, rest, 0, rest.Length);
            throw new Condition(args[0].ToString(), rest);
        }
    }

    /// <summary>
    /// Expands `template into cons and append calls: ,x inserts x's value, ,@x splices its
    /// elements, other symbols are quoted.
    /// </summary>
    [Serializable]
    class BackquoteFunction : FunctionBase
    {
        Symbol m_quote, m_comma, m_comma_at, m_cons, m_append;

        public BackquoteFunction(Symbol quote, Symbol comma, Symbol comma_at, Symbol cons, Symbol append)
        {
            m_quote = quote;
            m_comma = comma;
            m_comma_at = comma_at;
            m_cons = cons;
            m_append = append;
        }

        public override Object Invoke(Object[] args)
        {
            if (args.Length != 1)
                Module1.dl("bad backquote");
            return expand(args[0]);
        }

        Object expand(Object x)
        {
            PCons c = x as PCons;
            if (c == null)
                return x is Symbol ? list(m_quote, x) : x;
            if (c.hd == m_comma)
                return c.tl.hd;
            Object r = null;
            for (PCons e = PCons.reverse(c); e != null; e = e.tl)
            {
                PCons s = e.hd as PCons;
                if (s != null && s.hd == m_comma_at)
                    r = list(m_append, s.tl.hd, r);
                else
                    r = list(m_cons, expand(e.hd), r);
            }
            return r;
        }

        static PCons list(params Object[] a)
        {
            return PCons.FromArray(a, 0);
        }
    }
}
