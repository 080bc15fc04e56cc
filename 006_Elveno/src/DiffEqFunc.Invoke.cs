using Mcd;
using System;

internal partial class DiffEqFunc
{
    /// <summary>
    /// Copies the m_siz bytes at y into the argument vector and calls f(x, y).
    /// </summary>
    private unsafe object Invoke(double x, double* y)
    {
        fixed (double* p = m_vec)
        {
            Buffer.MemoryCopy(y, p, m_siz, m_siz);
        }
        m_num.Data.rp = x;
        return m_f.Call(m_num, m_mat);
    }
}
