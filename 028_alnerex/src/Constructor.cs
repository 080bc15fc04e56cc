/*
 * Wraps a .NET type as a callable that creates instances. Invoke chooses a constructor at run time
 * from the supplied arguments. Emit compiles a direct newobj call for GenDelegate, but only when
 * exactly one public constructor has the requested arity.
 */
using utl_mgd;
using System;
using System.Reflection.Emit;

namespace alnerex
{
    [Serializable]
    class Constructor : FunctionBase, GenCall
    {
        Type m_type;
        public Constructor(Type t)
        {
            m_type = t;
        }

        override public Object Invoke(Object[] args)
        {
            return Activator.CreateInstance(m_type, args);
        }

        public bool Emit(ILGenerator g, short arity)
        {
            short loc = -1;
            short cnt = 0;
            var c = m_type.GetConstructors();
            for (short i = 0; i < c.Length; i++)
            {
                if (c[i].GetParameters().Length == arity)
                {
                    cnt++;
                    loc = i;
                }
            }
            // Zero matches, or several, leave overload choice to Invoke, so no IL is emitted.
            if (cnt != 1)
                return false;
            
            CodeGen.EmitLdargs(g, 0, arity, c[loc].GetParameters());
            g.Emit(OpCodes.Newobj, c[loc]);
            // The dynamic method returns Object, so a struct result must be boxed.
            if (m_type.IsValueType)
                g.Emit(OpCodes.Box, m_type);
            g.Emit(OpCodes.Ret);
            return true;
        }

        public override String ToString()
        {
            return "alnerex.Constructor: " + m_type;
        }
    }
}
