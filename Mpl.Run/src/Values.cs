using System;
using System.Text;

namespace Mpl.Run
{
    /// <summary>
    /// List cell: Field1 is the head, Field2 the tail; a list ends with a null tail.
    /// </summary>
    [Serializable]
    public class Cons
    {
        public object Field1;
        public object Field2;

        public Cons(object head, object tail)
        {
            Field1 = head;
            Field2 = tail;
        }

        /// <summary>
        /// The list's items in parentheses, split by spaces: (a b c).
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("(");
            for (object c = this; c is Cons; c = ((Cons)c).Field2) {
                sb.Append(c == this ? "" : " ").Append(((Cons)c).Field1);
            }
            return sb.Append(")").ToString();
        }
    }

    /// <summary>
    /// Base of the tag (token) classes; m_tag is the kind's code.
    /// </summary>
    [Serializable]
    public class Tag
    {
        public int m_tag;

        public Tag(int tag)
        {
            m_tag = tag;
        }
    }

    /// <summary>
    /// The language's truth value; false is null.
    /// </summary>
    [Serializable]
    public class True
    {
        public static readonly True singleton = new True();

        private True()
        {
        }

        public override string ToString()
        {
            return "True";
        }
    }

    /// <summary>
    /// A tuple of n != 1 values is an object[]; a one-tuple is the value itself.
    /// </summary>
    public static class Tuple
    {
        public static int tuple_length(object t)
        {
            object[] a = t as object[];
            return a != null ? a.Length : 1;
        }
    }

    public static class Primitive
    {
        /// <summary>
        /// A new array of n references, all null.
        /// </summary>
        public static object[] arr_ref(int n)
        {
            return new object[n];
        }
    }

    public static class DynamicType
    {
        /// <summary>
        /// Joins the printed forms of three values; null prints as nothing.
        /// </summary>
        public static string MplConcat3(object a, object b, object c)
        {
            return new StringBuilder().Append(a).Append(b).Append(c).ToString();
        }
    }
}
