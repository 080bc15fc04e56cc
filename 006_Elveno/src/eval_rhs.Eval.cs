using Mcd;
using Mpl.Run;
using System;

internal partial class eval_rhs
{
    private static unsafe MatVal fill(ref MatVal arg, ref double[] vec, double* src, int n)
    {
        if (arg == null || vec.Length != n)
        {
            arg = new MatVal(n);
            vec = arg.m_rarr;
        }
        for (int i = 0; i < n; i++)
        {
            vec[i] = src[i];
        }
        return arg;
    }

    /// <summary>
    /// Copies the returned values to res; the first call fixes their count and checks that they
    /// are real.
    /// </summary>
    private unsafe int store(object r, ref int count, double* res)
    {
        DimVal d = r as DimVal;
        if (d == null)
        {
            AppException.Raise("function value mismatch", uint.MaxValue);
        }
        MatVal m = d.asMatrix();
        if (m_check_return)
        {
            if (!m.IsRealMatrixMixed)
            {
                AppException.Raise("must be real", uint.MaxValue);
            }
            m_check_return = false;
        }
        if (count < 0)
        {
            count = m.Isize;
        }
        else if (count != m.Isize)
        {
            AppException.Raise("function value mismatch", uint.MaxValue);
        }
        for (int i = 0; i < count; i++)
        {
            res[i] = m.get_real_mixed(i);
        }
        return count;
    }

    /// <summary>
    /// The PDE right-hand side f(x, t, u, ux[, uxx]) at one grid point; side is the length of u.
    /// </summary>
    private unsafe int eval_rhs_pdae(int side, double t, double x, double* u, double* ux, double* uxx, double* v, double* res)
    {
        m_arg0.Data.rp = x;
        m_arg1.Data.rp = t;
        fill(ref m_arg2, ref m_vec2, u, side);
        fill(ref m_arg3, ref m_vec3, ux, side);
        object r;
        if (m_2ndOrderExists)
        {
            fill(ref m_arg4, ref m_vec4, uxx, side);
            r = m_func.Call(m_arg0, m_arg1, m_arg2, m_arg3, m_arg4);
        }
        else
        {
            r = m_func.Call(m_arg0, m_arg1, m_arg2, m_arg3);
        }
        return store(r, ref m_npdae, res);
    }

    /// <summary>
    /// The right-hand side g(t, v) of the ODEs and algebraic equations coupled to the PDEs; side is
    /// the length of v.
    /// </summary>
    private unsafe int eval_rhs_codae(int side, double t, double x, double* u, double* ux, double* uxx, double* v, double* res)
    {
        m_arg1.Data.rp = t;
        fill(ref m_arg5, ref m_vec5, v, side);
        return store(m_func.Call(m_arg1, m_arg5), ref m_ncodae, res);
    }
}
