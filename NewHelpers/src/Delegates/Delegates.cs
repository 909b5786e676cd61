/*
 * Delegate shapes for callbacks: void ones taking no, one, two or three arguments, and one taking
 * three arguments that returns a value.
 */
namespace NewHelpers.Delegates
{
    public delegate void VoidVoid();

    public delegate void VoidGeneric<T>(T arg);

    public delegate void VoidGeneric<T1, T2>(T1 arg1, T2 arg2);

    public delegate void VoidGeneric<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);

    public delegate TResult Generic<TResult, T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
}
