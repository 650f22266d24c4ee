namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// The outcome of one connection attempt: when it was made and whether it succeeded.
    /// </summary>
    public class ConnectionResult<TConnectionDateTime, TIsSuccessful>
    {
        public ConnectionResult(TConnectionDateTime connectionDateTime, TIsSuccessful isSuccessful)
        {
            ConnectionDateTime = connectionDateTime;
            IsSuccessful = isSuccessful;
        }

        public TConnectionDateTime ConnectionDateTime { get; }

        public TIsSuccessful IsSuccessful { get; }
    }
}
