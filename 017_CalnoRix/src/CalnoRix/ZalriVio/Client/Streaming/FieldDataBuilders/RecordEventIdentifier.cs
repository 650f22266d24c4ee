/*
 * Builds a record identifier that adds an event time, so the same record gives a distinct
 * identifier for each timestamp.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using CalnoRix.ZalriVio.Client.DBEvent;
    using CalnoRix.ZalriVio.Client.Records;

    public class RecordEventIdentifier : RecordIdentifier
    {
        protected const string IDFormat = "{0}T{1}";

        private readonly System.DateTime _timeStamp;

        public RecordEventIdentifier(System.DateTime timeStamp, paRecord record) : base(record)
        {
            _timeStamp = timeStamp;
        }

        public override string ToString()
        {
            // The result is the base identifier, the letter T, then the timestamp in its default
            // String.Format rendering.
            return System.String.Format(IDFormat, base.ToString(), this._timeStamp);
        }
    }
}
