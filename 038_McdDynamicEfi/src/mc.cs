using System;
using Mcd;
using Mpl.Run;

/// <summary>
/// The names of the built-in table that 038's Update() sets and reads beside its own fields: the
/// solve-block and macro entries, the aliases of the scaled Bessel functions and the constants it
/// takes from EfiCore.
/// </summary>
public class mc
{
    public static object ℚ, solve, isolve, mc_hhmmss, mc_FIF, mc_DMS;
    public static object Ai_sc, Bi_sc, DAi_sc, DBi_sc, H1_sc, H2_sc, I0_sc, I1_sc, In_sc, J0_sc, J1_sc, Jn_sc, K0_sc, K1_sc, Kn_sc, Y0_sc, Y1_sc, Yn_sc;
    public static object mc_ℤ, mc_ℝ, mc_ℚ, mc_ℂ, mc_undefined, mc_NaN, mc_γ, __n813dd2caebf455d3d08e4dbd, mc_π, mc_e;

    /// <summary>The type tag of rational numbers (ℚ).</summary>
    public static readonly object rationalType = new StrVal("ℚ");

    /// <summary>solve, isolve and papply are rewritten by the compiler; called as functions they fail.</summary>
    public static object _macro_only(object args)
    {
        return AppException.Raise("this function can only be used in a solve block or as a macro");
    }

    public static readonly Function _macro_only1 = DelegateFunction.make(new F<object, object>(_macro_only), 1);

    /// <summary>The functions of the symbolic processor: numerically they have no value.</summary>
    public static object _sym_error(object args)
    {
        return AppException.Raise("this function is evaluated only symbolically");
    }

    /// <summary>PartialApply(f, a1..ak): the function of the remaining arguments of f.</summary>
    public static object PartialApply(object args)
    {
        object[] a = (object[])args;
        if (a.Length < 1) AppException.Raise("too few arguments");
        Function f = ((DimVal)a[0]).asFunction(1);
        object[] bound = new object[a.Length - 1];
        Array.Copy(a, 1, bound, 0, bound.Length);
        return new FunVal(new Partial(f, bound));
    }

    public static readonly Function PartialApply_macro = DelegateFunction.make(new F<object, object>(PartialApply), 1);

    [Serializable]
    private class Partial : Function
    {
        private readonly Function m_f;
        private readonly object[] m_bound;

        public Partial(Function f, object[] bound) { m_f = f; m_bound = bound; }

        public override int Purity { get { return Math.Max(0, m_f.Purity - m_bound.Length); } }

        public override object Apply(object[] args)
        {
            object[] all = new object[m_bound.Length + args.Length];
            m_bound.CopyTo(all, 0);
            args.CopyTo(all, m_bound.Length);
            return m_f.Apply(all);
        }
    }
}
