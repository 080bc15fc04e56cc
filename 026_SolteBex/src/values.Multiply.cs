/*
 * Folds a cons list of operands left to right through multiply2, recursing until two or fewer
 * remain.
 */
namespace SolteBex {
    using Mpl.Run;

    public partial class values {
        public static object multiplyx(object @as) {
            object dc = @as;
            if (@as == null) {
                // An empty list yields a literal one.
                return new Literal(new DorroNia.ITok((object)1));
            }
            Mpl.Run.Cons by = (Mpl.Run.Cons)dc;
            object dd = by.Field2;
            if (dd == null) {
                return by.Field1;
            }
            Mpl.Run.Cons db = (Mpl.Run.Cons)dd;
            if ((object)db.Field2 == null) {
                return multiply2((object)by.Field1, (object)db.Field1);
            }
            // Example: (a b c) becomes (multiply2(a,b) c), then multiply2 of that and c.
            return multiplyx(new Mpl.Run.Cons(multiply2((object)by.Field1, (object)db.Field1), (object)db.Field2));
        }
    }
}
