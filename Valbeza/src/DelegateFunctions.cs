/*
 * Delegate types for calls that return a result, with no argument or one.
 */
namespace Valbeza
{
    public delegate TResult DelegateFunction0<TResult>();

    public delegate TResult DelegateFunction1<TResult, TArg>(TArg arg);
}
