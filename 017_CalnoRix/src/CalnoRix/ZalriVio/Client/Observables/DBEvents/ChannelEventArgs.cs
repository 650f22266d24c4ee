/*
 * Event argument types. ChannelEventArgs carries a ChannelInfo assigned after construction.
 * AddRecordEventArgs and RemoveRecordEventArgs hand their record to RecordEventArgsBase, which
 * stores it as Record, and add nothing further here.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Observables.DBEvents
{
    public class ChannelEventArgs
    {
        private ChannelInfo m_channel;

        public ChannelEventArgs()
        {
        }

        /// <summary>
        /// Gets the channel handle.
        /// </summary>
        public ChannelInfo Channel
        {
            get { return m_channel; }
            set { m_channel = value; }
        }
    }

    public partial class AddRecordEventArgs : RecordEventArgsBase
    {
        public AddRecordEventArgs(Records.paRecord record) : base(record)
        {
        }
    }

    public partial class RemoveRecordEventArgs : RecordEventArgsBase
    {
        public RemoveRecordEventArgs(Records.paRecord record) : base(record)
        {
        }
    }
}
