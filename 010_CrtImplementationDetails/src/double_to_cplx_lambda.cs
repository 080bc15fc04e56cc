/// <summary>
/// Wraps an Mpl.Run.Function as a double-to-complex delegate built by Elveno.Fdelegate.dbl_to_cplx.
/// Both error queries report whether m_msg is non-null, m_msg starts as null, interrupted always
/// returns false, and the bool results marshal as one byte.
/// </summary>
internal class double_to_cplx_lambda
{
    private string m_msg;
    private Elveno.delegate_dbl_to_cplx m_func;

    public double_to_cplx_lambda( Mpl.Run.Function f)
    {
        m_msg = null;

        m_func = Elveno.Fdelegate.dbl_to_cplx(f);
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(
        System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool has_error()
    {
        return m_msg != null;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(
        System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool lastret_is_error()
    {
        return m_msg != null;
    }

    [return: System.Runtime.InteropServices.MarshalAsAttribute(
        System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool interrupted()
    {
        return false;
    }
}
