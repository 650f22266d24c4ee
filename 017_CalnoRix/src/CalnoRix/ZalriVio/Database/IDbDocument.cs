namespace CalnoRix.ZalriVio.Database
{
    /// <summary>
    /// A document kept in a local collection, found by its id.
    /// </summary>
    public interface IDbDocument
    {
        string ID { get; set; }
    }
}
