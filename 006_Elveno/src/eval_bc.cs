/*
 * Creates bc_delegate callbacks for boundary conditions. dirichlet and neumann each build a new
 * eval_bc over the left and right boundary functions and bind eval_dirichlet_bc or
 * eval_neumann_bc, so no two delegates share argument objects or flags. m_len starts at -1, and
 * all four check flags start true.
 */
using Elveno;
using Mcd;
using Mpl.Run;

internal partial class eval_bc
{
    private Function m_bfunc_left;

    private Function m_bfunc_right;

    private NumVal m_arg1;

    private MatVal m_arg2;

    private double[] m_vec;

    private int m_len;

    private bool m_check_dirichlet_left;

    private bool m_check_dirichlet_right;

    private bool m_check_neumann_left;

    private bool m_check_neumann_right;

    private eval_bc(Function left, Function right)
    {
        m_bfunc_left = left;
        m_bfunc_right = right;
        m_len = -1;
        m_arg1 = new NumVal();
        m_check_dirichlet_left = true;
        m_check_dirichlet_right = true;
        m_check_neumann_left = true;
        m_check_neumann_right = true;
    }

    public static unsafe bc_delegate dirichlet(Function left, Function right)
    {
        return new bc_delegate(new eval_bc(left, right).eval_dirichlet_bc);
    }

    public static unsafe bc_delegate neumann(Function left, Function right)
    {
        return new bc_delegate(new eval_bc(left, right).eval_neumann_bc);
    }
}
