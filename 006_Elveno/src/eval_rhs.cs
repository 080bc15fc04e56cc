/*
 * Creates bc_delegate callbacks for a PDE right-hand side. pdae and codae each wrap the function
 * in a new eval_rhs and bind eval_rhs_pdae or eval_rhs_codae, so every delegate owns its own
 * argument objects. exists_2_order is kept as m_2ndOrderExists, m_npdae and m_ncodae start at -1,
 * and m_check_return starts true.
 */
using Elveno;
using Mcd;
using Mpl.Run;
using System.Runtime.InteropServices;

internal partial class eval_rhs
{
    private Function m_func;

    private bool m_2ndOrderExists;

    private NumVal m_arg0;

    private NumVal m_arg1;

    private MatVal m_arg2;

    private double[] m_vec2;

    private MatVal m_arg3;

    private double[] m_vec3;

    private MatVal m_arg4;

    private double[] m_vec4;

    private MatVal m_arg5;

    private double[] m_vec5;

    private int m_npdae;

    private int m_ncodae;

    private bool m_check_return;

    private eval_rhs(Function pfunc, [MarshalAs(UnmanagedType.U1)] bool exists_2_order)
    {
        m_func = pfunc;
        m_2ndOrderExists = exists_2_order;
        m_arg0 = new NumVal();
        m_arg1 = new NumVal();
        m_npdae = -1;
        m_ncodae = -1;
        m_check_return = true;
    }

    public static unsafe bc_delegate pdae(Function func, [MarshalAs(UnmanagedType.U1)] bool exists_2_order)
    {
        return new bc_delegate(new eval_rhs(func, exists_2_order).eval_rhs_pdae);
    }

    public static unsafe bc_delegate codae(Function func, [MarshalAs(UnmanagedType.U1)] bool exists_2_order)
    {
        return new bc_delegate(new eval_rhs(func, exists_2_order).eval_rhs_codae);
    }
}
