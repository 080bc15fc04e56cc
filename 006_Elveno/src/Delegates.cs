using System.Runtime.InteropServices;

/// <summary>
/// A worksheet function of (x, y) called with x and the address of y's values; DiffEqFunc sizes y.
/// </summary>
public unsafe delegate object DiffEqDelegate(double x, double* y);

/// <summary>
/// A boundary condition or right-hand side of the method of lines: side is 0 (left) or 1 (right)
/// for the boundary evaluators and the length of u for the right-hand sides; the values are
/// written to res and their count returned.
/// </summary>
public unsafe delegate int bc_delegate(int side, double t, double x, double* u, double* ux, double* uxx, double* v, double* res);

/// <summary>
/// The method that odepack and statespace integrate with.
/// </summary>
public enum ODEPACK_ALGO
{
    ODEPACK_ALGO_LSODA = 0,
    ODEPACK_ALGO_LSODE = 1,
    ODEPACK_ALGO_LSODE_ADAMS_IN_STIFF = 2,
    ODEPACK_ALGO_STATESPACE = 3
}
