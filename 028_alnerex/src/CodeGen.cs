/*
 * Compiles a callable object into a typed delegate at run time. GenDelegate builds a DynamicMethod
 * that takes arity Object arguments and returns Object. It lets the GenCall object emit the body,
 * then wraps the method in the delegate type picked from s_dtype by arity. The other helpers are
 * what those Emit implementations use to load arguments, unbox value-type parameters and box
 * results.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace alnerex
{
    class CodeGen
    {
        /// <summary>
        /// This array is indexed by arity, so only arities 0 to 6 have a delegate type. A larger
        /// arity throws inside GenDelegate and ends as null.
        /// </summary>
        public static Type[] s_dtype = { typeof(Func0), typeof(Func1), typeof(Func2), typeof(Func3), typeof(Func4), typeof(Func5), typeof(Func6) };

        /// <summary>
        /// Uses the short one-byte opcodes for arguments 0 to 3 and the general Ldarg form above
        /// that.
        /// </summary>
        public static void EmitLdarg(ILGenerator g, short i)
        {
            switch (i)
            {
                case 0:
                    g.Emit(OpCodes.Ldarg_0);
                    break;
                case 1:
                    g.Emit(OpCodes.Ldarg_1);
                    break;
                case 2:
                    g.Emit(OpCodes.Ldarg_2);
                    break;
                case 3:
                    g.Emit(OpCodes.Ldarg_3);
                    break;
                default:
                    g.Emit(OpCodes.Ldarg, i);
                    break;
            }
        }

        /// <summary>
        /// Loads IL arguments offset through arity-1, so target parameter k is argument k+offset.
        /// Value-type parameters are unboxed because every incoming argument is typed Object.
        /// </summary>
        public static void EmitLdargs(ILGenerator g, short offset, short arity, ParameterInfo[] p)
        {
            for (short i = offset; i < arity; i++)
            {
                switch (i)
                {
                    case 0:
                        g.Emit(OpCodes.Ldarg_0);
                        break;
                    case 1:
                        g.Emit(OpCodes.Ldarg_1);
                        break;
                    case 2:
                        g.Emit(OpCodes.Ldarg_2);
                        break;
                    case 3:
                        g.Emit(OpCodes.Ldarg_3);
                        break;
                    default:
                        g.Emit(OpCodes.Ldarg, i);
                        break;
                }
                short k = (short)(i - offset);
                if (p[k].ParameterType.IsValueType)
                    g.Emit(OpCodes.Unbox_Any, p[k].ParameterType);
            }
        }

        /// <summary>
        /// Leaves an Object on the stack for any return type: null for void, a boxed value for
        /// value types, and reference types unchanged.
        /// </summary>
        public static void MaybeBox(ILGenerator g, Type t)
        {
            if (t == typeof(void)) g.Emit(OpCodes.Ldnull);
            else if (t.IsValueType)
                g.Emit(OpCodes.Box, t);
        }

        public static Object GenDelegate(Object f, int arity)
        {
            try
            {
                GenCall gf = f as GenCall;
                if (gf == null)
                    return null;

                Type[] paramtypes = new Type[arity];
                for (short i = 0; i < arity; i++) paramtypes[i] = typeof(Object);
                // The method returns Object and takes only Object parameters, which is the shape
                // the Func delegates in s_dtype are chosen for.
                DynamicMethod dm = new DynamicMethod(f.ToString(), typeof(Object), paramtypes, typeof(CodeGen));
                ILGenerator g = dm.GetILGenerator();
                // The result is null when f is not a GenCall, when its Emit declines, or when
                // anything throws.
                if (!gf.Emit(g, (short)arity))
                    return null;
                Object d = dm.CreateDelegate(s_dtype[arity]);
                return d;
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
