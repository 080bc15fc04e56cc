using System;
using Mpl.Run;
using Mcd;

namespace Elveno
{
/// <summary>
/// The lookup modes lt, leq, geq and range, after gt_pred: same dimension, finite real part, and a
/// margin of m_tol (lt and gt leave out values within the tolerance, leq and geq take them in).
/// </summary>
internal class lt_pred : comparison_pred
{
	public lt_pred(double rp, Dim dim, double tol) : base(rp, dim, tol) {}

	public override bool eval(NumVal theNum)
	{
		double tr = theNum.Data.rp;
		return Dim.Eq_b(theNum.m_dim, m_tdim) && Module1.kh(tr) && m_real - tr > m_tol;
	}
}

internal class le_pred : comparison_pred
{
	public le_pred(double rp, Dim dim, double tol) : base(rp, dim, tol) {}

	public override bool eval(NumVal theNum)
	{
		double tr = theNum.Data.rp;
		return Dim.Eq_b(theNum.m_dim, m_tdim) && Module1.kh(tr) && tr - m_real <= m_tol;
	}
}

internal class ge_pred : comparison_pred
{
	public ge_pred(double rp, Dim dim, double tol) : base(rp, dim, tol) {}

	public override bool eval(NumVal theNum)
	{
		double tr = theNum.Data.rp;
		return Dim.Eq_b(theNum.m_dim, m_tdim) && Module1.kh(tr) && m_real - tr <= m_tol;
	}
}

/// <summary>
/// Between m_real and m_hi, each end widened by m_tol.
/// </summary>
internal class range_pred : comparison_pred
{
	double m_hi;

	public range_pred(double lo, double hi, Dim dim, double tol) : base(lo, dim, tol) { m_hi = hi; }

	public override bool eval(NumVal theNum)
	{
		double tr = theNum.Data.rp;
		return Dim.Eq_b(theNum.m_dim, m_tdim) && Module1.kh(tr) && tr >= m_real - m_tol && tr <= m_hi + m_tol;
	}
}

/// <summary>
/// A user function decides: it gets the element (and the target, when it takes two arguments) and
/// matches when it returns a nonzero number.
/// </summary>
internal class user_pred : comparison_pred
{
	public user_pred(Function usrfn, int eparam, object target) : base(usrfn, eparam, target) {}

	public override bool eval(object a)
	{
		object r = m_usrfn.Purity >= 2 ? m_usrfn.Call(a, m_target) : m_usrfn.Call(a);
		return ((DimVal)r).asReal((uint)m_eparam) != 0.0;
	}
}
}
