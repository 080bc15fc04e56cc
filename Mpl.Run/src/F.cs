/*
 * Generic delegate types with one to eleven arguments. They give static methods a typed shape that
 * Function's explicit conversion can wrap into a DelegateFunction; the prelude's reverse is built
 * from the one-argument form.
 */
namespace Mpl.Run
{
    // Typed function delegates: the return type comes first, then the argument types.
    public delegate R F<R, A1>(A1 a1);
    /// <summary>
    /// When the explicit conversion wraps one of these, the arity is the method's parameter count,
    /// so an F with n argument types becomes a Function of Purity n.
    /// </summary>
    public delegate R F<R, A1, A2>(A1 a1, A2 a2);
    public delegate R F<R, A1, A2, A3>(A1 a1, A2 a2, A3 a3);
    public delegate R F<R, A1, A2, A3, A4>(A1 a1, A2 a2, A3 a3, A4 a4);
    public delegate R F<R, A1, A2, A3, A4, A5>(A1 a1, A2 a2, A3 a3, A4 a4, A5 a5);
    public delegate R F<R, A1, A2, A3, A4, A5, A6>(A1 a1, A2 a2, A3 a3, A4 a4, A5 a5, A6 a6);
    public delegate R F<R, A1, A2, A3, A4, A5, A6, A7>(A1 a1, A2 a2, A3 a3, A4 a4, A5 a5, A6 a6, A7 a7);
    public delegate R F<R, A1, A2, A3, A4, A5, A6, A7, A8>(A1 a1, A2 a2, A3 a3, A4 a4, A5 a5, A6 a6, A7 a7, A8 a8);
    public delegate R F<R, A1, A2, A3, A4, A5, A6, A7, A8, A9>(A1 a1, A2 a2, A3 a3, A4 a4, A5 a5, A6 a6, A7 a7, A8 a8, A9 a9);
    public delegate R F<R, A1, A2, A3, A4, A5, A6, A7, A8, A9, A10>(A1 a1, A2 a2, A3 a3, A4 a4, A5 a5, A6 a6, A7 a7, A8 a8, A9 a9, A10 a10);
    public delegate R F<R, A1, A2, A3, A4, A5, A6, A7, A8, A9, A10, A11>(A1 a1, A2 a2, A3 a3, A4 a4, A5 a5, A6 a6, A7 a7, A8 a8, A9 a9, A10 a10, A11 a11);
}
