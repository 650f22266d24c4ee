namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.ZalriVio.Client.Records;

    /// <summary>
    /// Represents a singleton record query.
    /// </summary>
    public interface IRecordQuery
    {
        /// <summary>
        /// Gets a record set with all the records in this instance.
        /// </summary>
        /// <remarks>the returned record set remains valid unless <see cref="IRecordQuery.IsMatch"/> returns false for at least one of the returned records</remarks>
        paRecordSet GetAllRecords();

        /// <summary>
        /// Gets a value indicating whether a record is matched by the query criteria.
        /// </summary>
        /// <param name="record">the record to examine</param>
        bool IsMatch(paRecord record);
    }
}
