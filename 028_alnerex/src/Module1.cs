using System;
using System.Collections.Generic;
using System.Reflection;
using Engine;
using utl_mgd;

/// <summary>
/// The interpreter's helpers: error raising, method lookup by arity, the gensym counter.
/// </summary>
internal class Module1
{
    /// <summary>Next gensym number, shared by all interpreters of the process.</summary>
    public static uint bz;

    /// <summary>
    /// Raises the interpreter's error. Text before the first tab is the condition's name, the
    /// tab-separated fields after it its arguments.
    /// </summary>
    public static void dl(string msg)
    {
        string[] f = msg.Split('\t');
        object[] args = new object[f.Length - 1];
        Array.Copy(f, 1, args, 0, args.Length);
        throw new Condition(f[0], args);
    }

    public static void dl(string msg, object o)
    {
        dl(msg + PCons._ToString(o));
    }

    /// <summary>
    /// Public methods of t named name that take arity arguments, an instance method counting its
    /// receiver.
    /// </summary>
    public static MethodInfo[] el(Type t, string name, int arity)
    {
        List<MethodInfo> r = new List<MethodInfo>();
        foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy))
        {
            if (m.Name == name && m.GetParameters().Length + (m.IsStatic ? 0 : 1) == arity)
                r.Add(m);
        }
        return r.ToArray();
    }
}
