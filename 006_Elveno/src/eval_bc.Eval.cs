using Mcd;
using Mpl.Run;

internal partial class eval_bc
{
    /// <summary>
    /// Writes the real values of the side's boundary function at t to res and returns their count,
    /// which must stay the same from call to call. The first call of each side checks that the
    /// function returns numbers.
    /// </summary>
    private unsafe int values(Function f, double t, double* res, ref bool check)
    {
        m_arg1.Data.rp = t;
        object r = f.Call(m_arg1);
        MatVal m = r as MatVal;
        if (m == null)
        {
            NumVal n = r as NumVal;
            if (n == null)
            {
                AppException.Raise("function value mismatch", uint.MaxValue);
            }
            m = MatVal.Singleton(n);
        }
        if (check)
        {
            if (!m.IsRealMatrixMixed)
            {
                AppException.Raise("must be real", uint.MaxValue);
            }
            check = false;
        }
        if (m_len < 0)
        {
            m_len = m.Isize;
            m_arg2 = new MatVal(m_len);
            m_vec = m_arg2.m_rarr;
        }
        else if (m.Isize != m_len)
        {
            AppException.Raise("function value mismatch", uint.MaxValue);
        }
        for (int i = 0; i < m_len; i++)
        {
            m_vec[i] = m.get_real_mixed(i);
            res[i] = m_vec[i];
        }
        return m_len;
    }

    private unsafe int eval_dirichlet_bc(int side, double t, double x, double* u, double* ux, double* uxx, double* v, double* res)
    {
        return side == 0 ? values(m_bfunc_left, t, res, ref m_check_dirichlet_left) : values(m_bfunc_right, t, res, ref m_check_dirichlet_right);
    }

    private unsafe int eval_neumann_bc(int side, double t, double x, double* u, double* ux, double* uxx, double* v, double* res)
    {
        return side == 0 ? values(m_bfunc_left, t, res, ref m_check_neumann_left) : values(m_bfunc_right, t, res, ref m_check_neumann_right);
    }
}
