namespace libCalnoRixCommon.CalnoRix.Threading
{
    /// <summary>
    /// Something that runs requests on its own thread, such as the program's main thread.
    /// </summary>
    public interface IProvideRunspace
    {
        void InvokeOnRunspace(sxExecutionRequest request);
    }
}
