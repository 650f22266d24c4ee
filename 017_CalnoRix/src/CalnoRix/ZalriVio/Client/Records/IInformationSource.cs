namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// A source of records that the monitor can be asked to synchronize on its own (the
    /// repository's connections and folders).
    /// </summary>
    public interface IInformationSource
    {
    }
}
