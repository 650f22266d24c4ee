/*
 * Defines the common shape of records: an identity, a name and a kind.
 */
namespace ZalriVio.Horizon.API
{
    public abstract class Record
    {
        #region Methods

        /// <summary>
        /// Each subtype decides which values it takes from the given record and what to do when the
        /// record is a different subtype.
        /// </summary>
        public abstract void UpdateRecord(Record record);

        #endregion // Methods

        #region Properties

        public string Id { get; set; }

        public string Name { get; set; }

        public abstract RecordType RecordType { get; }

        #endregion // Properties
    }
}
