namespace CalnoRix.Threading.Declarations
{
    /// <summary>
    /// The method a job runs, with the arguments given to its Begin.
    /// </summary>
    public delegate void JobActionMethod();

    public delegate void JobActionMethod<T>(T arg);

    public delegate void JobActionMethod<T1, T2>(T1 arg1, T2 arg2);

    public delegate void JobActionMethod<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);

    public delegate void JobActionMethod<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
}
