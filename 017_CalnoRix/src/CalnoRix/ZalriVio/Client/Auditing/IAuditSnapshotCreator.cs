namespace CalnoRix.ZalriVio.Client.Auditing
{
    /// <summary>
    /// Builds JSON snapshots of repository records for auditing.
    /// </summary>
    public interface IAuditSnapshotCreator
    {
        /// <summary>
        /// Creates a string that represent a snapshot of a record in ZalriVio repository in a JSON format.
        /// </summary>
        /// <param name="recordId">The id of the record</param>
        /// <param name="table">The table type of the record</param>
        /// <returns>A string of a JSON object that represent a snapshot of the requested record</returns>
        string GetRecordSnapshot(string recordId, string table);
    }
}
