/*
 * Function values that curry. Invoke compares the argument count with Purity and does one of three
 * things: it applies the function, wraps the arguments in a Partial that waits for the rest, or
 * applies the first Purity arguments and invokes the result on the remainder. DelegateFunction is
 * the leaf that calls a delegate through reflection, and Partial puts its stored arguments in
 * front before calling the wrapped function's Apply. The Call overloads all go through Invoke, so
 * Invoke hands Apply exactly Purity arguments.
 */
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Mpl.Run
{
    /// <summary>
    /// A function value of fixed arity. Fewer arguments than the arity give a partial application,
    /// more apply the result to the rest.
    /// </summary>
    [Serializable]
    public abstract class Function
    {
        /// <summary>
        /// Set through InverseFunction; op_declare_inverse in the runtime sets both directions, so
        /// each function's inverse points back to it.
        /// </summary>
        private Function m_inverse;

        /// <summary>
        /// The number of arguments the function takes.
        /// </summary>
        public abstract int Purity { get; }

        /// <summary>
        /// Full application: args holds exactly Purity values.
        /// </summary>
        public abstract object Apply(object[] args);

        /// <summary>
        /// The declared inverse (f^-1); raises when none was declared.
        /// </summary>
        public Function InverseFunction
        {
            get
            {
                // Raise always throws, so the return below is reached only when an inverse was
                // declared.
                if (m_inverse == null) {
                    AppException.Raise("function has no inverse");
                }
                return m_inverse;
            }
            set { m_inverse = value; }
        }

        public void AssertFullApp(int nargs)
        {
            if (nargs != Purity) {
                AppException.Raise("wrong number of arguments");
            }
        }

        public object Invoke(object[] args)
        {
            int n = Purity;
            // Example with Purity 2: three arguments split into first {a, b} and rest {c},
            // Apply(first) must yield a Function, and that is invoked on {c}; one argument gives a
            // Partial of Purity 1.
            if (args.Length == n) {
                return Apply(args);
            }
            if (args.Length < n) {
                // Zero arguments also land here, giving a Partial with nothing stored and the same
                // Purity.
                return new Partial(this, args);
            }
            object[] first = new object[n], rest = new object[args.Length - n];
            Array.Copy(args, first, n);
            Array.Copy(args, n, rest, 0, rest.Length);
            Function f = Apply(first) as Function;
            if (f == null) {
                AppException.Raise("not a function");
            }
            // Recursion treats arguments left over beyond the result's own Purity the same way,
            // peeling off one more application each time.
            return f.Invoke(rest);
        }

        public object DynCall(object a1) { return Invoke(new object[] { a1 }); }

        public R Call_0<R>() { return (R)Invoke(new object[0]); }
        public R Call_1<R, A1>(A1 a1) { return (R)Invoke(new object[] { a1 }); }
        public R Call_2<R, A1, A2>(A1 a1, A2 a2) { return (R)Invoke(new object[] { a1, a2 }); }
        public R Call_3<R, A1, A2, A3>(A1 a1, A2 a2, A3 a3) { return (R)Invoke(new object[] { a1, a2, a3 }); }

        public object Call(object a1) { return Invoke(new object[] { a1 }); }
        public object Call(object a1, object a2) { return Invoke(new object[] { a1, a2 }); }
        public object Call(object a1, object a2, object a3) { return Invoke(new object[] { a1, a2, a3 }); }
        public object Call(object a1, object a2, object a3, object a4) { return Invoke(new object[] { a1, a2, a3, a4 }); }
        public object Call(object a1, object a2, object a3, object a4, object a5) { return Invoke(new object[] { a1, a2, a3, a4, a5 }); }
        public object Call(object a1, object a2, object a3, object a4, object a5, object a6) { return Invoke(new object[] { a1, a2, a3, a4, a5, a6 }); }
        public object Call(object a1, object a2, object a3, object a4, object a5, object a6, object a7) { return Invoke(new object[] { a1, a2, a3, a4, a5, a6, a7 }); }
        public object Call(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8) { return Invoke(new object[] { a1, a2, a3, a4, a5, a6, a7, a8 }); }
        public object Call(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9) { return Invoke(new object[] { a1, a2, a3, a4, a5, a6, a7, a8, a9 }); }
        public object Call(object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9, object a10) { return Invoke(new object[] { a1, a2, a3, a4, a5, a6, a7, a8, a9, a10 }); }

        /// <summary>
        /// A delegate as a function of as many arguments as it takes; converting the function back
        /// gives the same delegate.
        /// </summary>
        public static explicit operator Function(Delegate d)
        {
            // Arity is the method's declared parameter count.
            return DelegateFunction.make(d, d.Method.GetParameters().Length);
        }

        public static implicit operator Delegate(Function f)
        {
            DelegateFunction df = f as DelegateFunction;
            if (df == null) {
                AppException.Raise("not a delegate function");
            }
            return df.Delegate;
        }

        public F<object, object> AsDelegate_1()
        {
            // The method group binds to the one-argument Call overload, so the delegate still
            // curries through Invoke.
            return Call;
        }

        /// <summary>
        /// A function of arity - 1 arguments that calls d with env before them.
        /// </summary>
        public static Function closure<T>(Delegate d, T env, int arity)
        {
            // Example: a delegate of three parameters with arity 3 gives a Partial of Purity 2,
            // and calling it on (x, y) runs d(env, x, y).
            return new Partial(DelegateFunction.make(d, arity), new object[] { env });
        }

        [Serializable]
        private class Partial : Function
        {
            private readonly Function m_f;
            private readonly object[] m_given;

            public Partial(Function f, object[] given)
            {
                m_f = f;
                m_given = given;
            }

            /// <summary>
            /// Stored arguments lower the arity; with none stored, the Partial has the wrapped
            /// function's Purity.
            /// </summary>
            public override int Purity { get { return m_f.Purity - m_given.Length; } }

            /// <summary>
            /// Invoke passes exactly Purity arguments, so all holds exactly m_f.Purity items when
            /// it reaches m_f.Apply.
            /// </summary>
            public override object Apply(object[] args)
            {
                object[] all = new object[m_given.Length + args.Length];
                m_given.CopyTo(all, 0);
                args.CopyTo(all, m_given.Length);
                return m_f.Apply(all);
            }
        }
    }

    /// <summary>
    /// A function that calls a delegate taking arity arguments.
    /// </summary>
    [Serializable]
    public class DelegateFunction : Function
    {
        private readonly Delegate m_delegate;
        private readonly int m_arity;

        private DelegateFunction(Delegate d, int arity)
        {
            m_delegate = d;
            m_arity = arity;
        }

        public static Function make(Delegate d, int arity)
        {
            return new DelegateFunction(d, arity);
        }

        public override int Purity { get { return m_arity; } }

        public Delegate Delegate { get { return m_delegate; } }

        public override object Apply(object[] args)
        {
            try {
                return m_delegate.DynamicInvoke(args);
            } catch (TargetInvocationException e) {
                // This rethrows the delegate's own exception, such as an AppException, without the
                // reflection wrapper and with its original stack trace, so callers catch it by its
                // real type.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                // Never reached, since Throw above always throws; it lets the catch block end
                // without a return.
                throw;
            }
        }

        public override string ToString()
        {
            // A Builtin takes this name as its Name, which is the key the runtime registry stores
            // it under.
            return m_delegate.Method.Name;
        }
    }
}
