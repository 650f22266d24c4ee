namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// A record creation provider that builds the records into the repository's hierarchy (a
    /// records store with such a provider has a hierarchical structure).
    /// </summary>
    public interface IHierarchicalRecordFactory
    {
    }
}
