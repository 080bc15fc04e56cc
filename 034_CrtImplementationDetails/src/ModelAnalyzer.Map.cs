using System;
using Mpl.Run;

partial class ModelAnalyzer
{
    /// <summary>
    /// Learns each constraint function's entry count at the guess, and which function each packed
    /// entry comes from.
    /// </summary>
    unsafe void MapConstraints()
    {
        ModelEvaluator m = m_eval;
        double* x = stackalloc double[Math.Max(m.m_nvars, 1)];
        double* c = stackalloc double[Math.Max(m.m_nconstr, 1)];
        int clen, nc = 0;
        m.get_iguess(x);
        for (int i = 0; i < m.m_uconstr; ++i)
        {
            if (!m.eval_constraint(i, x, c, &clen))
            {
                Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
            }
            m_constrResLen[i] = clen;
            for (int k = 0; k < clen; ++k)
            {
                m_constrMap[nc++] = i;
            }
        }
    }

    /// <summary>
    /// Two points a and b scrambled from the guess and their midpoint: a function is taken as
    /// linear when its value at the midpoint is the mean of its values at a and b, within
    /// m_zerothresh relative to their size. A failed evaluation counts as nonlinear.
    /// </summary>
    unsafe bool IsLinear(int cindx)
    {
        ModelEvaluator m = m_eval;
        int n = m.m_nvars, len = cindx < 0 ? 1 : m_constrResLen[cindx], clen;
        double* x = stackalloc double[3 * n];
        double* f = stackalloc double[3 * Math.Max(m.m_nconstr, 1)];
        m.get_iguess(x);
        for (int v = 0; v < n; ++v)
        {
            double g = x[v];
            x[v] = scramble(g, 1.0, 0.0);
            x[n + v] = scramble(g, 1.0, 0.0);
            x[2 * n + v] = 0.5 * (x[v] + x[n + v]);
        }
        for (int p = 0; p < 3; ++p)
        {
            bool ok = cindx < 0 ? m.eval_objective(x + p * n, f + p * len) : m.eval_constraint(cindx, x + p * n, f + p * len, &clen);
            if (!ok)
            {
                return false;
            }
        }
        for (int e = 0; e < len; ++e)
        {
            double fa = f[e], fb = f[len + e];
            if (Math.Abs(f[2 * len + e] - 0.5 * (fa + fb)) > m_zerothresh * Math.Max(1.0, Math.Max(Math.Abs(fa), Math.Abs(fb))))
            {
                return false;
            }
        }
        return true;
    }

    bool isConstrLinear(int cindx)
    {
        return IsLinear(cindx);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool is_objective_linear()
    {
        return IsLinear(-1);
    }
}
