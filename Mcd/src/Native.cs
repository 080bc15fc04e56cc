/// <summary>
/// The native records that the math parts pass by pointer (006, 030, 031): a complex number and
/// the call context of a built-in. No part reads the context's fields, so it holds none.
/// </summary>
public struct aComplex
{
    public double re;
    public double im;

    public aComplex(double r, double i)
    {
        re = r;
        im = i;
    }
}

public struct EfiCallContext
{
}
