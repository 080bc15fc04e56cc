namespace Valbeza
{
    /// <summary>A call with no arguments and no result.</summary>
    public delegate void Delegate0();

    /// <summary>A call with two arguments and no result.</summary>
    public delegate void Delegate2<in T1, in T2>(T1 arg1, T2 arg2);

    /// <summary>A call with no arguments that gives a result.</summary>
    public delegate TResult DelegateFunction0<out TResult>();

    /// <summary>A call with one argument that gives a result.</summary>
    public delegate TResult DelegateFunction1<in T1, out TResult>(T1 arg1);
}
