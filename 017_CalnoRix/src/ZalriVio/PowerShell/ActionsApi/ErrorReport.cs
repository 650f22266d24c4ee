namespace ZalriVio.PowerShell.ActionsApi
{
    /// <summary>
    /// The reply a service operation serializes in place of its data when it fails; Error says why.
    /// </summary>
    public class ErrorReport<T>
    {
        public ErrorReport(T error)
        {
            Error = error;
        }

        public T Error { get; }
    }
}
