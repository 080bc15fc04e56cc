/*
 * Exposes a method name of a .NET type as a callable. Invoke resolves among public static
 * overloads by reflection on each call, requiring exact argument types. Emit lets CodeGen compile
 * a direct call when a single candidate can be chosen for the arity.
 */
using utl_mgd;
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace alnerex
{
    [Serializable]
    class StaticOrInstanceMethod : FunctionBase, GenCall
    {
        Type m_type;
        string m_name;
        public StaticOrInstanceMethod(Type t, string name)
        {
            m_type = t;
            m_name = name;
        }

        public override Object Invoke(object[] args)
        {
            try
            {
                return m_type.InvokeMember(m_name,
                                           BindingFlags.InvokeMethod |
                                           BindingFlags.Public |
                                           BindingFlags.Static |
                                           BindingFlags.ExactBinding |
                                           BindingFlags.FlattenHierarchy,
                                           null,
                                           null,
                                           args);
            }
            catch (MissingMethodException)
            {
                Module1.dl("Could not find method ", m_name);
            }
            return null;
        }

        public bool Emit(ILGenerator g, short arity)
        {
            MethodInfo m = null;
            // mx holds the candidates that Module1.el returns for this type, name and arity.
            MethodInfo[] mx = Module1.el(m_type, m_name, arity);

            // A single candidate is used directly. With several, the first virtual one is taken,
            // and if none is found no delegate is produced.
            if (mx.Length == 1)
                m = mx[0];
            else
            {
                for (int i = 0; i < mx.Length; i++)
                {
                    if (mx[i].IsVirtual)
                    {
                        m = mx[i];
                        break;
                    }
                }
            }
            if (m == null)
                return false;

            // For an instance method, argument 0 is the target, so parameters start at 1. For
            // example, arity 3 loads the target and then arguments 1 and 2 for the method's two
            // parameters.
            short offset = (short)(m.IsStatic ? 0 : 1);

            if (!m.IsStatic)
                g.Emit(OpCodes.Ldarg_0);
            CodeGen.EmitLdargs(g, offset, arity, m.GetParameters());
            // Virtual methods use callvirt, so overrides in the target's runtime type are reached.
            if (m.IsVirtual)
                g.Emit(OpCodes.Callvirt, m);
            else
                g.Emit(OpCodes.Call, m);

            CodeGen.MaybeBox(g, m.ReturnType);
            g.Emit(OpCodes.Ret);
            return true;
        }

        public override String ToString()
        {
            return "alnerex.StaticOrInstanceMethod: " + m_name;
        }
    }
}
