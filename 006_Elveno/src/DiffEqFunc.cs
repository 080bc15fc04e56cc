/*
 * Pairs a Function with reusable argument objects (a MatVal of vcount entries and a NumVal) and
 * exposes its Invoke as a DiffEqDelegate. m_siz is vcount shifted left by 3, which is vcount*8,
 * the byte count of vcount doubles.
 */
using Mcd;
using Mpl.Run;
using System;

internal partial class DiffEqFunc
{
    private Function m_f;

    private MatVal m_mat;

    private double[] m_vec;

    private NumVal m_num;

    private int m_siz;

    private DiffEqFunc(Function f, int vcount)
    {
        m_f = f;
        m_siz = vcount << 3;
        MatVal matVal = new MatVal(vcount);
        m_mat = matVal;
        m_vec = matVal.m_rarr;
        m_num = new NumVal();
    }

    public static unsafe DiffEqDelegate Delegate(Function f, int vcount)
    {
        return new DiffEqDelegate(new DiffEqFunc(f, vcount).Invoke);
    }
}
