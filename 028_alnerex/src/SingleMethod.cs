/*
 * Wraps one reflected method and calls it with a null target, so it suits static methods. The
 * arguments pass straight through to MethodInfo.Invoke.
 */
using System;
using System.Reflection;
using utl_mgd;

namespace alnerex
{
    [Serializable]
    class SingleMethod : FunctionBase
    {
        MethodInfo m_info;
        public SingleMethod(MethodInfo m)
        {
            m_info = m;
        }

        override public Object Invoke(Object[] args)
        {
            return m_info.Invoke(null, args);
        }

        public override String ToString()
        {
            return "alnerex.SingleMethod: " + m_info;
        }
    }
}
