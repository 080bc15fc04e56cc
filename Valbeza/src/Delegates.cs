namespace Valbeza
{
    /// <summary>A call with no arguments and no result.</summary>
    public delegate void Delegate0();

    /// <summary>A call with two arguments and no result.</summary>
    public delegate void Delegate2<in T1, in T2>(T1 arg1, T2 arg2);

}
