using System;
using System.Collections.Generic;
using Mcd;
using Mpl.Run;

namespace McdRun
{
    /// <summary>
    /// Runtime library of the compiled math modules: the registry of built-in functions
    /// (menufunc, userfunc), unit systems, and matrix helpers.
    /// </summary>
    public class values
    {
        private static readonly Dictionary<string, Builtin> s_builtins = new Dictionary<string, Builtin>();

        /// <summary>
        /// The default matrix of symbolic code: a 1 x 1 zero.
        /// </summary>
        public static object __n824e9f58c5d7bc64a620ac4c { get { return new MatVal(1, 1); } }

        /// <summary>
        /// Registers impl as a built-in in the menu categories cats (a Cons list of markers).
        /// free is Free.singleton or null, vect IgnoreVectorization.singleton or null, and args
        /// StdArgs, VarArgs or an OptArgs. Returns the function value, found again by builtin().
        /// </summary>
        public static object menufunc(object cats, object free, object vect, object args, object impl)
        {
            Builtin b = new Builtin((Function)impl, (Cons)cats, free != null, vect != null, args);
            lock (s_builtins) {
                s_builtins[b.Name] = b;
            }
            return b;
        }

        /// <summary>
        /// As menufunc, with no menu categories.
        /// </summary>
        public static object userfunc(object free, object vect, object args, object impl)
        {
            return menufunc(null, free, vect, args, impl);
        }

        /// <summary>
        /// The built-in registered under name (its implementation's name), or null.
        /// </summary>
        public static object builtin(string name)
        {
            Builtin b;
            lock (s_builtins) {
                return s_builtins.TryGetValue(name, out b) ? b : null;
            }
        }

        /// <summary>
        /// The names of the registered built-ins.
        /// </summary>
        public static List<string> builtin_names()
        {
            lock (s_builtins) {
                return new List<string>(s_builtins.Keys);
            }
        }

        /// <summary>
        /// Declares f and g inverse to each other; returns f.
        /// </summary>
        public static object op_declare_inverse(object f, object g)
        {
            ((Function)f).InverseFunction = (Function)g;
            ((Function)g).InverseFunction = (Function)f;
            return f;
        }

        // ---- units ----

        /// <summary>
        /// A dimensionless real n.
        /// </summary>
        public static object __n6cf861cbae77b7b79e99c896(int n)
        {
            return new NumVal(n);
        }

        /// <summary>
        /// a = { name, symbol, label, value, dim text }: the unit (name . value with that dim).
        /// </summary>
        public static object unit(object[] a)
        {
            return new Cons(a[0], ((DimVal)a[3]).dv(Dim.Parse((string)a[4])));
        }

        /// <summary>
        /// a = { name, version, guid, Cons list of units, ... }.
        /// </summary>
        public static object unit_system(object[] a)
        {
            return new UnitSystem((string)a[0], (string)a[2], (Cons)a[3]);
        }

        // ---- values ----

        public static object iv(object n)
        {
            return new NumVal(Convert.ToDouble(n));
        }

        public static double as_f8(object v)
        {
            return ((DimVal)v).asReal(uint.MaxValue);
        }

        public static object dstrip(object v)
        {
            return ((DimVal)v).dv(Dim.identity);
        }

        public static MatVal as_matrix(object v)
        {
            return ((DimVal)v).asMatrix();
        }

        public static object rows(object m)
        {
            return ((MatVal)m).Rows;
        }

        public static object cols(object m)
        {
            return ((MatVal)m).Cols;
        }

        public static object get___n6b86b273ff34fce19d6b804e(object m, object i)
        {
            return ((DimVal)m).asMatrix().get(((DimVal)i).asDimlessInt());
        }

        public static object get___nd4735e3a265e16eee03f5971(object m, object r, object c)
        {
            return ((DimVal)m).asMatrix().get(((DimVal)r).asDimlessInt(), ((DimVal)c).asDimlessInt());
        }

        /// <summary>
        /// A rows x cols matrix of the values in the Cons list, read row by row.
        /// </summary>
        public static MatVal init_array(int rows, int cols, object list)
        {
            MatVal m = new MatVal(rows, cols);
            Cons c = (Cons)list;
            for (int i = 0; i < rows * cols; i++) {
                if (c == null) {
                    AppException.Raise("too few elements");
                }
                if (i == 0 && c.Field1 is NumVal) {
                    m.m_dim = ((NumVal)c.Field1).m_dim;
                }
                m.set(i / cols, i % cols, c.Field1);
                c = (Cons)c.Field2;
            }
            return m;
        }

        public static object forRange2(object a, object b)
        {
            return RngVal.mkRange2((DimVal)a, (DimVal)b);
        }

        public static object reserve(object n)
        {
            return MatVal.reserve(((DimVal)n).asDimlessInt());
        }

        /// <summary>
        /// A copy of vector m with v appended.
        /// </summary>
        public static object push(object m, object v)
        {
            MatVal a = ((DimVal)m).asMatrix();
            MatVal r = MatVal.reserve(a.Rows + 1);
            r.m_dim = a.m_dim;
            for (int i = 0; i < a.Isize; i++) {
                r.PushRaw(a.get(i));
            }
            r.PushRaw(v);
            return r;
        }
    }

    /// <summary>
    /// A registered built-in: a function value that checks its argument count.
    /// </summary>
    [Serializable]
    public class Builtin : FunVal
    {
        public readonly string Name;
        public readonly Cons Categories;
        public readonly bool Free;
        public readonly bool IgnoresVectorization;
        public readonly object Args;

        public Builtin(Function impl, Cons cats, bool free, bool ignoreVectorization, object args) : base(impl)
        {
            Name = impl.ToString();
            Categories = cats;
            Free = free;
            IgnoresVectorization = ignoreVectorization;
            Args = args;
        }

        public override int Purity
        {
            get
            {
                OptArgs o = Args as OptArgs;
                return o != null ? o.Max : Inner.Purity;
            }
        }

        /// <summary>
        /// VarArgs passes the arguments as one array; OptArgs fills those not given with null.
        /// </summary>
        public override object Apply(object[] args)
        {
            if (Args is VarArgs) {
                return Inner.Apply(new object[] { args });
            }
            OptArgs o = Args as OptArgs;
            if (o != null) {
                if (args.Length < o.Min || args.Length > o.Max) {
                    AppException.Raise("wrong number of arguments");
                }
                object[] all = new object[Inner.Purity];
                Array.Copy(args, all, Math.Min(args.Length, all.Length));
                return Inner.Apply(Typed(all));
            }
            return Inner.Apply(Typed(args));
        }

        /// <summary>
        /// A math value given for a double, int or bool parameter of the implementation is read as
        /// that type (the delegate is called by DynamicInvoke, which does not convert).
        /// </summary>
        object[] Typed(object[] args)
        {
            DelegateFunction d = Inner as DelegateFunction;
            if (d == null) return args;
            System.Reflection.ParameterInfo[] p = d.Delegate.Method.GetParameters();
            for (int i = 0; i < args.Length && i < p.Length; i++) {
                DimVal v = args[i] as DimVal;
                Type t = p[i].ParameterType;
                if (v == null || t.IsInstanceOfType(v)) continue;
                if (t == typeof(double)) args[i] = v.asReal((uint)i + 1);
                else if (t == typeof(int)) args[i] = v.asInt((uint)i + 1);
                else if (t == typeof(bool)) args[i] = v.asReal((uint)i + 1) != 0;
            }
            return args;
        }
    }

    /// <summary>
    /// Argument policy of a built-in: from min to max arguments.
    /// </summary>
    [Serializable]
    public class OptArgs
    {
        public readonly int Min;
        public readonly int Max;

        public OptArgs(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }
}
