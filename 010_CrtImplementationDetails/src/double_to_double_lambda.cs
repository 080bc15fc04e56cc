/// <summary>
/// Wraps an Mpl.Run.Function as a double-to-double delegate built by Fdelegate.dbl_to_dbl and calls
/// it through Invoke. Invoke clears m_msg before each call, so the error flags describe only the
/// latest call. When an AppException is thrown, Invoke stores its message and returns 0.0 instead
/// of a result. has_error and lastret_is_error both test m_msg, and interrupted always returns
/// false.
/// </summary>
internal class double_to_double_lambda
{
    private string m_msg;
    private Elveno.delegate_dbl_to_dbl m_func;

    public double_to_double_lambda( Mpl.Run.Function f)
    {
        m_msg = null;

        m_func = Elveno.Fdelegate.dbl_to_dbl(f);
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

    public double Invoke( double r )
    {
        try
        {
            m_msg = null;

            return m_func(r);
        }
        catch( Mpl.Run.AppException e )
        {
            m_msg = e.Message;
            return 0.0;
        }
    }
}
