using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.ModelView
{
    /// <summary>
    /// Ties a record's property cache to an object bound by the caller, with a filter flag.
    /// </summary>
    public class RecordMemberInfo 
    {
        RecordPropertyCache m_connections;
        object m_data;

        public RecordMemberInfo()
        {
        }
        public RecordPropertyCache PropertyCache { get => m_connections; set => m_connections = value; }

        /// <summary>
        ///  this value is set by the user of this class. 
        ///  it should be immutable. it gets initialized to null by the constructor
        /// </summary>
        public object DataBounded { get => m_data; set => m_data = value; }
        /// <summary>
        /// Set by callers; this class never changes it.
        /// </summary>
        public bool IsFiltered { get; set; }
    }
}
