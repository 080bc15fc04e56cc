/*
 * Adapts a BuiltinDelegate to the function interface. Invoke hands the whole argument array to the
 * delegate and returns its result unchanged.
 */
using System;
using utl_mgd;

namespace alnerex
{
    [Serializable]
    class DelegateFunction : FunctionBase
    {
        BuiltinDelegate m_delegate;
        public DelegateFunction(BuiltinDelegate d)
        {
            m_delegate = d;
        }

        override public Object Invoke(Object[] args)
        {
            return m_delegate(args);
        }

        public override String ToString()
        {
            return "alnerex.DelegateFunction: " + m_delegate;
        }
    }
}
