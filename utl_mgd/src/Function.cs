using System;

namespace utl_mgd
{
    /// <summary>
    /// A callable object (Lisp functions, tasks, callbacks); InvokeN pass N arguments to Invoke.
    /// </summary>
    public interface Function
    {
        object Invoke(object[] args);
        object Invoke0();
        object Invoke1(object a1);
        object Invoke2(object a1, object a2);
        object Invoke3(object a1, object a2, object a3);
        object Invoke4(object a1, object a2, object a3, object a4);
        object Invoke5(object a1, object a2, object a3, object a4, object a5);
        object Invoke6(object a1, object a2, object a3, object a4, object a5, object a6);
    }

    /// <summary>
    /// Base of the Function implementations: subclasses override Invoke(object[]).
    /// </summary>
    [Serializable]
    public abstract class FunctionBase : Function
    {
        public abstract object Invoke(object[] args);
        public object Invoke0() { return Invoke(new object[0]); }
        public object Invoke1(object a1) { return Invoke(new object[] { a1 }); }
        public object Invoke2(object a1, object a2) { return Invoke(new object[] { a1, a2 }); }
        public object Invoke3(object a1, object a2, object a3) { return Invoke(new object[] { a1, a2, a3 }); }
        public object Invoke4(object a1, object a2, object a3, object a4) { return Invoke(new object[] { a1, a2, a3, a4 }); }
        public object Invoke5(object a1, object a2, object a3, object a4, object a5) { return Invoke(new object[] { a1, a2, a3, a4, a5 }); }
        public object Invoke6(object a1, object a2, object a3, object a4, object a5, object a6) { return Invoke(new object[] { a1, a2, a3, a4, a5, a6 }); }
    }

    /// <summary>
    /// Adapts a Function to a one-argument void delegate.
    /// </summary>
    public class UnaryVoidWrapper<T>
    {
        private readonly Function m_f;

        public UnaryVoidWrapper(Function f)
        {
            m_f = f;
        }

        public void Invoke(T a)
        {
            m_f.Invoke1(a);
        }
    }

    /// <summary>
    /// A Lisp condition signalled by name; the arguments follow the name, tab separated.
    /// </summary>
    [Serializable]
    public class Condition : Exception
    {
        private readonly string m_name;
        private readonly object[] m_args;

        public Condition(string name, params object[] args) : base(name + (args.Length > 0 ? "\t" + string.Join("\t", args) : ""))
        {
            m_name = name;
            m_args = args;
        }

        public string Name { get { return m_name; } }
        public object[] Args { get { return m_args; } }
    }
}
