/*
 * Calls a public instance method by name on whatever object comes first in the argument list,
 * passing the rest as its arguments. Overloads are resolved by reflection on each call and require
 * exact argument types.
 */
using utl_mgd;
using System;
using System.Reflection;

namespace alnerex
{
    [Serializable]
    class InstanceMethod : FunctionBase
    {
        string m_name;
        public InstanceMethod(string name)
        {
            m_name = name;
        }

        public override Object Invoke(object[] args)
        {
            // The first argument is the target object. An empty array throws here, before any
            // lookup happens.
            Object first = args[0];
            int to = args.Length - 1;
            Object[] rest = new Object[to];
            Array.Copy(args, 1, rest, 0, to);
            try
            {
                return first.GetType().InvokeMember(m_name,
                                                    BindingFlags.InvokeMethod |
                                                    BindingFlags.Public |
                                                    BindingFlags.Instance |
                                                    BindingFlags.ExactBinding |
                                                    BindingFlags.FlattenHierarchy,
                                                    null,
                                                    first,
                                                    rest);
            }
            catch (MissingMethodException)
            {
                // Only a missing method is handled here. Exceptions thrown by the called method
                // itself propagate to the caller.
                Module1.dl("Could not find method ", m_name);
            }
            return null;
        }

        public override String ToString()
        {
            return "alnerex.InstanceMethod: " + m_name;
        }
    }
}
