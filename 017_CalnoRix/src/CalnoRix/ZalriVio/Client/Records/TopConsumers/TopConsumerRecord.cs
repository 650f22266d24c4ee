using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.TopConsumers
{
    /// <summary>
    /// A row of a top table (TopProcessesView): one of the top consumers of its source table. It
    /// is created under its subject's id and stands for that subject record.
    /// </summary>
    public class TopConsumerRecord : paRecord
    {
        public TopConsumerRecord(TopConsumerCreationParams param) : base(param)
        {
            SubjectRecord = param.SubjectRecord;
        }

        public paRecord SubjectRecord { get; private set; }

        public override eEntityType EntityType => SubjectRecord.EntityType;

        public override string Identity => SubjectRecord.Identity;
    }
}
