/*
 * Derives and checks physical dimensions for a PDE solve. The constructor checks that the x
 * interval and the time interval can each be subtracted, and records the dimensions of x and t. It
 * evaluates the initial-value function at the left boundary to get u's dimensions, then divides u
 * once and twice by a unit x to get the dimensions of u_x and u_xx. The Check methods compare user
 * function results against these, reading boundary-condition codes from m_boundary_cond.
 */
using Elveno;
using Mcd;
using Mpl.Run;

internal class PdeDims
{
    private Dim m_xdim;

    private Dim m_tdim;

    private MatDim m_udim;

    private MatDim m_uxdim;

    private MatDim m_uxxdim;

    private MatDim m_vdim;

    private int m_num_pde;

    private MatVal m_boundary_cond;

    private Dim get_dim(object x)
    {
        NumVal numVal = x as NumVal;
        if (numVal == null)
        {
            AppException.Raise("must be real", 0u);
        }
        return numVal.m_dim;
    }

    /// <summary>
    /// A scalar is promoted to a 1×1 matrix; any other non-matrix raises.
    /// </summary>
    private MatDim get_matdim(object m)
    {
        MatVal matVal = m as MatVal;
        if (matVal == null)
        {
            NumVal numVal = m as NumVal;
            if (numVal != null)
            {
                matVal = MatVal.Singleton(numVal);
            }
            else
            {
                AppException.Raise("function value mismatch", 0u);
            }
        }
        return MatDim.make(matVal);
    }

    /// <summary>
    /// Returns the integer value only when the NumVal reports itself integral; otherwise it raises
    /// and yields 0.
    /// </summary>
    private int to_int(object x)
    {
        NumVal numVal = x as NumVal;
        if (numVal != null && numVal.IsInt != 0)
        {
            return (int)numVal.Real;
        }
        AppException.Raise("must be integer", uint.MaxValue);
        return 0;
    }

    public PdeDims(object left, object right, object start_time, object end_time, Function pinit_func, object oinit_vec, int num_pde, object boundary_cond)
    {
        m_num_pde = num_pde;
        m_boundary_cond = boundary_cond as MatVal;
        Elveno.Core.sub(right, left);
        Elveno.Core.sub(end_time, start_time);
        NumVal numVal = left as NumVal;
        if (numVal == null)
        {
            AppException.Raise("must be real", 0u);
        }
        m_xdim = numVal.m_dim;
        NumVal numVal2 = start_time as NumVal;
        if (numVal2 == null)
        {
            AppException.Raise("must be real", 0u);
        }
        m_tdim = numVal2.m_dim;
        object o = pinit_func.DynCall(left);
        m_udim = get_matdim(o);
        // A value of 1 carrying x's dimension, so dividing by it changes the dimension without
        // changing the number.
        NumVal numVal3 = new NumVal(1.0);
        numVal3.m_dim = m_xdim;
        object o2 = Elveno.Matrix.div(o, numVal3);
        m_uxdim = get_matdim(o2);
        object o3 = Elveno.Matrix.div(o2, numVal3);
        m_uxxdim = get_matdim(o3);
        // m_vdim keeps its default when no initial vector is given.
        if (oinit_vec != null)
        {
            m_vdim = get_matdim(oinit_vec);
        }
    }

    public Dim GetXDim()
    {
        return m_xdim;
    }

    public Dim GetTDim()
    {
        return m_tdim;
    }

    public MatDim GetUDim()
    {
        return m_udim;
    }

    public MatDim GetUXDim()
    {
        return m_uxdim;
    }

    public MatDim GetUXXDim()
    {
        return m_uxxdim;
    }

    public MatDim GetVDim()
    {
        return m_vdim;
    }

    /// <summary>
    /// Multiplies the returned rates by a unit time, so each of the first m_num_pde entries must
    /// then match u's dimension.
    /// </summary>
    public void CheckReturn(MatVal m)
    {
        NumVal numVal = new NumVal(1.0);
        numVal.m_dim = m_tdim;
        MatDim matDim = get_matdim(Elveno.Matrix.mult(m, numVal));
        for (int i = 0; i < m_num_pde; i++)
        {
            Dim.Eq(matDim.dim(i, 0), m_udim.dim(i, 0), uint.MaxValue);
        }
    }

    /// <summary>
    /// Walks the boundary-condition codes in column col. Each row coded 2 or 4 consumes the next
    /// entry of m in order, which must match that row's u dimension. Example: codes 2, 1, 4 compare
    /// m[0] with u[0] and m[1] with u[2]. A non-integer code raises.
    /// </summary>
    public void CheckDirichlet(MatVal m, int col)
    {
        int num = 0;
        MatDim matDim = get_matdim(m);
        for (int i = 0; i < m_boundary_cond.Rows; i++)
        {
            NumVal numVal = m_boundary_cond.mcd_get_2(i, col) as NumVal;
            if (numVal == null || numVal.IsInt == 0)
            {
                AppException.Raise("must be integer", uint.MaxValue);
                break;
            }
            int num2 = (int)numVal.Real;
            if (num2 == 2 || num2 == 4)
            {
                Dim dim = m_udim.dim(i, 0);
                Dim dim2 = matDim.dim(num, 0);
                num++;
                Dim.Eq(dim, dim2, uint.MaxValue);
            }
        }
    }

    /// <summary>
    /// Same walk as CheckDirichlet but for codes 3 or 4, after multiplying m by a unit x so that
    /// derivative values compare against u.
    /// </summary>
    public void CheckNeumann(MatVal m, int col)
    {
        int num = 0;
        NumVal numVal = new NumVal(1.0);
        numVal.m_dim = m_xdim;
        MatDim matDim = get_matdim(Elveno.Matrix.mult(m, numVal));
        for (int i = 0; i < m_boundary_cond.Rows; i++)
        {
            NumVal numVal2 = m_boundary_cond.mcd_get_2(i, col) as NumVal;
            if (numVal2 == null || numVal2.IsInt == 0)
            {
                AppException.Raise("must be integer", uint.MaxValue);
                break;
            }
            int num2 = (int)numVal2.Real;
            if (num2 == 3 || num2 == 4)
            {
                Dim dim = m_udim.dim(i, 0);
                Dim dim2 = matDim.dim(num, 0);
                num++;
                Dim.Eq(dim, dim2, uint.MaxValue);
            }
        }
    }
}
