/*
 * List helpers over Cons cells, where null ends a list and also stands for false, and
 * True.singleton stands for truth. map and vector walk a list from head to tail. map and
 * reverse_list build fresh cells and leave the input untouched, and reverse exposes reverse_list
 * as a function value of Purity 1.
 */
using System.Collections.Generic;

namespace MplPrelude
{
    using Mpl.Run;

    /// <summary>
    /// Library functions of the language over Cons lists (null is the empty list and false).
    /// </summary>
    public class values
    {
        /// <summary>
        /// Wrapped with arity 1, so invoking reverse with no argument yields a Partial instead of
        /// running it.
        /// </summary>
        public static object reverse = DelegateFunction.make(new F<object, object>(reverse_list), 1);

        public static object id(object a)
        {
            return a;
        }

        public static object not(object a)
        {
            return a == null ? True.singleton : null;
        }

        /// <summary>
        /// Equality: True.singleton when a equals b, else null.
        /// </summary>
        public static object __nf16474a9900a44186e87098f(object a, object b)
        {
            return object.Equals(a, b) ? True.singleton : null;
        }

        public static object map(object f, object list)
        {
            Function fn = (Function)f;
            List<object> items = new List<object>();
            for (Cons c = (Cons)list; c != null; c = (Cons)c.Field2) {
                // Each element goes through Call, so if f has Purity 2, each result is a Partial.
                items.Add(fn.Call(c.Field1));
            }
            Cons r = null;
            // Building from the last item back keeps the original order: items [x, y] give (x y),
            // and an empty list gives null.
            for (int i = items.Count - 1; i >= 0; i--) {
                r = new Cons(items[i], r);
            }
            return r;
        }

        public static object vector(object list)
        {
            List<object> items = new List<object>();
            for (Cons c = (Cons)list; c != null; c = (Cons)c.Field2) {
                items.Add(c.Field1);
            }
            return items.ToArray();
        }

        private static object reverse_list(object list)
        {
            Cons r = null;
            for (Cons c = (Cons)list; c != null; c = (Cons)c.Field2) {
                r = new Cons(c.Field1, r);
            }
            return r;
        }
    }
}
