namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// An entity of the cache, such as a record, with its name, display name and identity.
    /// </summary>
    public interface IEntity
    {
        string GetRecordName();
        string GetRecordDisplayName();
        string Identity { get; }
    }
}
