/*
 * Adapts user Function objects to the call shapes an ODE solver needs: the right-hand side f, an
 * optional jacobian, and a mass matrix given either as a fixed MatVal or as a Function. Invoke,
 * InvokeJac and InvokeM all write t into the one shared NumVal m_t before calling, so m_t holds
 * whatever the latest call set. The constructors size the y buffer from neq, plus a second buffer
 * from ut_size for a mass-matrix function. reset drops every reference.
 */
using Elveno;
using Mcd;
using Mpl.Run;
using System;
using System.Linq;
using System.Runtime.InteropServices;

internal class ODEFuncWrap
{
    public double[] m_rarr;

    public double[] m_rarr2;

    public MatVal m_MM;

    private Function m_M;

    private Function m_f;

    private Function m_jac;

    private NumVal m_t;

    private MatVal m_y;

    private MatVal m_dydt;

    private void polydim(DimVal v)
    {
        if (v != null)
        {
            v.dv(null);
        }
    }

    /// <summary>
    /// Clears the dimension of t, y and dydt, each only if it exists. The first two constructors
    /// then give t the caller's time dimension, while the two-argument constructor leaves t without
    /// one.
    /// </summary>
    private void init_dims()
    {
        DimVal dimVal = m_t;
        if (dimVal != null)
        {
            dimVal.dv(null);
        }
        dimVal = m_y;
        if (dimVal != null)
        {
            dimVal.dv(null);
        }
        dimVal = m_dydt;
        if (dimVal != null)
        {
            dimVal.dv(null);
        }
    }

    public ODEFuncWrap(Function func, Function jac, MatVal M, int neq, Dim t_dim)
    {
        m_rarr = new double[neq];
        m_MM = M;
        m_f = func;
        m_jac = jac;
        m_t = new NumVal();
        m_y = new MatVal(m_rarr);
        init_dims();
        ((DimVal)m_t).m_dim = t_dim;
    }

    public ODEFuncWrap(Function func, Function jac, Function M, int neq, int ut_size, Dim t_dim)
    {
        m_rarr = new double[neq];
        m_rarr2 = new double[ut_size];
        m_M = M;
        m_f = func;
        m_jac = jac;
        m_t = new NumVal();
        m_y = new MatVal(m_rarr);
        m_dydt = new MatVal(m_rarr2);
        init_dims();
        ((DimVal)m_t).m_dim = t_dim;
    }

    public ODEFuncWrap(Function func, int neq)
    {
        m_rarr = new double[neq];
        m_f = func;
        m_t = new NumVal();
        m_y = new MatVal(m_rarr);
        init_dims();
    }

    public int GetNeq()
    {
        return m_rarr.Length;
    }

    /// <summary>
    /// Only the constructor taking a mass-matrix Function allocates m_rarr2, so this needs that
    /// constructor.
    /// </summary>
    public int GetUtSize()
    {
        return m_rarr2.Length;
    }

    /// <summary>
    /// f receives only t.
    /// </summary>
    public object Invoke(double t)
    {
        m_t.Data.rp = t;
        return m_f.Call(m_t);
    }

    /// <summary>
    /// Checks that t·f(t, y) is dimensionally consistent with y. Without a constant mass matrix,
    /// subtracting y performs the check. With one, for each nonzero diagonal entry M[i,i], the
    /// dimension of M[i,i]·y[i] must equal that of entry i; rows with a zero diagonal are not
    /// checked.
    /// </summary>
    public void CheckDimensions(NumVal t, MatVal y)
    {
        int num;
        try
        {
            DimVal dimVal = (DimVal)Matrix.mult(t, m_f.Call(t, y));
            if (m_MM == null)
            {
                Core.sub(dimVal, y);
                return;
            }

            MatVal matVal = dimVal.asVector();
            for (num = 0; num < matVal.Rows; num++)
            {
                DimVal dimVal2 = (DimVal)m_MM.mcd_get_2(num, num);
                if (!dimVal2.Equals(NumVal.Zero))
                {
                    Dim.Eq(Dim.Mult(dimVal2.PhysicalDimension, ((DimVal)y.mcd_get_1(num)).PhysicalDimension), ((DimVal)matVal.mcd_get_1(num)).PhysicalDimension);
                }
            }
            return;
        }
        catch (AppException e)
        {
            AppException.Raise(e.Message, uint.MaxValue);
            return;
        }
    }

    public MatVal ApplyDimensions(Dim t, MatVal y, MatVal @out)
    {
        return @out.ApplyColDimensions(MatDim.Push(t, y.ColDimArray(0)));
    }

    /// <summary>
    /// Stamps dimensions onto dstM column by column: column 0 gets t, and each column i ≥ 1 gets
    /// the dimension that srcV.get___na788a7a188f1d5659a047c26(i - 1) returns. Each entry is
    /// replaced by a NumVal with the same real value and that dimension; an identity dimension
    /// leaves its column untouched. Example: 3 columns take t, then srcV's entries 0 and 1.
    /// </summary>
    public MatVal TransferVectorDimensionsToMatrix(Dim t, MatVal srcV, MatVal dstM)
    {
        int rows = dstM.Rows;
        int cols = dstM.Cols;
        int num = 0;
        if (0 < rows)
        {
            do
            {
                if (t != Dim.identity)
                {
                    int num2 = dstM.Index(num, 0);
                    dstM.set_ptrs_1(num2, new NumVal(dstM.get_real_raw(num2), 0.0, t));
                }
                num++;
            }
            while (num < rows);
        }
        int i = 1;
        if (1 < cols)
        {
            int num6 = 0;
            Dim dim = default(Dim);
            do
            {
                dim = srcV.get___na788a7a188f1d5659a047c26(i - 1);
                num6 = 0;
                if (0 >= rows)
                {
                    i++;
                    continue;
                }

                do
                {
                    if (dim != Dim.identity)
                    {
                        int num4 = dstM.Index(num6, i);
                        dstM.set_ptrs_1(num4, new NumVal(dstM.get_real_raw(num4), 0.0, dim));
                    }
                    num6++;
                }
                while (num6 < rows);
                i++;
            }
            while (i < cols);
        }
        return dstM;
    }

    public object InvokeJac(double t)
    {
        m_t.Data.rp = t;
        return m_jac.Call(m_t);
    }

    public object InvokeM(double t)
    {
        m_t.Data.rp = t;
        return m_M.Call(m_t);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasM()
    {
        int result;
        if (m_M == null)
        {
            result = 0;
        }

        else
        {
            result = 1;
        }
        return (byte)result != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasJac()
    {
        int result;
        if (m_jac == null)
        {
            result = 0;
        }

        else
        {
            result = 1;
        }
        return (byte)result != 0;
    }

    public void reset()
    {
        m_M = null;
        m_f = null;
        m_jac = null;
        m_t = null;
        m_rarr = null;
        m_rarr2 = null;
        m_y = null;
        m_dydt = null;
        m_MM = null;
    }
}
