/*
 * Wraps a solver call behind several entry points: the maximize, minimize, minerr and find
 * operators each call op_solveblock with a different pair of flag arguments. slvtup2dyn then
 * reshapes the returned array into a matrix value, optionally paired with its second element. The
 * static constructor builds the delegate fields id0 and trivial_constraint1 before calling Update,
 * which needs trivial_constraint1 already set.
 */
using System;
using Mpl.Run;
using McdRun;

namespace JalneNex {
  public class values {
    public static object id0;
    public static object matval_unit;
    public static object no_sense;
    public static object trivial_constraint1;
    public static object no_constraints;
    
    public static void Update() {
      matval_unit = Mcd.MatVal.reserve(0);
      no_sense = MplPrelude.values.vector(new Cons(new Mcd.StrVal("E"),null));
      // Reads trivial_constraint1, so this must run after the static constructor assigns it;
      // otherwise the vector would hold null.
      no_constraints = MplPrelude.values.vector(new Cons(trivial_constraint1,null));
    }

    public static dynamic op_solveblock(dynamic scale_b, dynamic scale_c, dynamic m, dynamic n, dynamic x, dynamic maximize, dynamic minimize, dynamic PI) {
      // Both flags come from as_flag, so only whether maximize and minimize are null matters; id0
      // fills both function slots.
      return Elveno.Solver.Solve(0, McdRun.values.as_f8(scale_b), McdRun.values.as_f8(scale_c), as_flag(maximize), PI, Mpl.Run.Tuple.tuple_length(m), m, n.Length, n, x, null, (Function)id0, (Function)id0, as_flag(minimize), null);
    }
    /// <summary>
    /// Any non-null argument, even a boxed false or zero, yields 1.
    /// </summary>
    public static int as_flag(object a) {
      if (a==null)
        return 0;
      else
        return 1;
    }
    public static dynamic op_maximize_tup(dynamic b, dynamic c, dynamic m, dynamic n, dynamic x, dynamic PI) {
      return op_solveblock(b, c, m, n, x, null, True.singleton, PI);
    }
    /// <summary>
    /// An empty tuple becomes the shared matval_unit, a one-element tuple is returned unwrapped,
    /// and a longer one, e.g. length 3, is wrapped in a new MatVal.
    /// </summary>
    public static dynamic tuple2matval(dynamic t) {
      int c = Mpl.Run.Tuple.tuple_length(t);
      if (c==0)
        return matval_unit;
      if (c==1)
        return t;
      return new Mcd.MatVal(t);
    }
    /// <summary>
    /// b must be an array with at least one element, and with two when a is non-null; a only
    /// decides whether t[1] is paired in.
    /// </summary>
    public static dynamic slvtup2dyn(dynamic a, dynamic b) {
        dynamic[] t = b;
      dynamic f0 = tuple2matval(t[0]);
      if (a!=null)
        return Mcd.MatVal.Pair(f0,t[1]);
      else
        return f0;
    }
    public static dynamic op_maximize(dynamic a, dynamic b, dynamic c, dynamic d, dynamic e, dynamic f, dynamic PI) {
      return slvtup2dyn(a, op_maximize_tup(b, c, d, e, f, PI));
    }
    public static dynamic op_minimize_tup(dynamic b, dynamic c, dynamic m, dynamic n, dynamic x, dynamic PI) {
      return op_solveblock(b, c, m, n, x, null, null, PI);
    }
    public static dynamic op_minimize(dynamic a, dynamic b, dynamic c, dynamic d, dynamic e, dynamic f, dynamic PI) {
      return slvtup2dyn(a, op_minimize_tup(b, c, d, e, f, PI));
    }
    public static dynamic op_minerr_tup(dynamic b, dynamic c, dynamic m, dynamic n, dynamic x) {
      return op_solveblock(b, c, m, n, x, True.singleton, null, null);
    }
    public static dynamic op_minerr(dynamic a, dynamic b, dynamic c, dynamic d, dynamic e, dynamic f) {
      return slvtup2dyn(a, op_minerr_tup(b, c, d, e, f));
    }
    public static dynamic op_find_tup(dynamic b, dynamic c, dynamic m, dynamic n, dynamic x) {
      return op_solveblock(b, c, m, n, x, null, null, null);
    }
    public static dynamic op_find(dynamic a, dynamic b, dynamic c, dynamic d, dynamic e, dynamic f) {
      return slvtup2dyn(a, op_find_tup(b, c, d, e, f));
    }
    /// <summary>
    /// Ignores its argument and returns zero.
    /// </summary>
    public static dynamic trivial_constraint(dynamic a) {
      return Mcd.NumVal.Zero;
    }
    /// <summary>
    /// Turns lhs = rhs into the residual lhs - rhs, which is zero when both sides match.
    /// </summary>
    public static dynamic constraint(dynamic lhs, dynamic rhs) {
      return Elveno.Core.sub(lhs, rhs);
    }
    public static dynamic op_solve(int b, double c, double d, int e, dynamic f, int g, dynamic m, int n, dynamic x, dynamic object_function, dynamic constraints, dynamic sense, dynamic range, int o, dynamic p) {
      return Elveno.Solver.Solve(b, c, d, e, f, g, x, n, m, object_function, constraints, sense, range, o, p);
    }
    static values() {
      id0 = DelegateFunction.make(new F<dynamic,dynamic>(MplPrelude.values.id), 1);
      trivial_constraint1 = DelegateFunction.make(new F<dynamic,dynamic>(trivial_constraint), 1);
      Update();
    }
  }
}
