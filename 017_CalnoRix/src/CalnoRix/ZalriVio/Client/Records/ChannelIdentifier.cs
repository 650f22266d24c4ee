/*
 * Identifies a channel by a Guid alone, handing the base no record; the channel id and the text
 * form both come from that Guid.
 */
using System;
using paCommon.Records;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class ChannelIdentifier : RecordIdentifier
    {
        private Guid m_id;

        public ChannelIdentifier(Guid id)
            : base(null)
        {
            this.m_id = id;
        }

        public override Guid GetChannelId()
        {
            return m_id;
        }

        public override string ToString()
        {
            // Uses the Guid's default format: 32 hex digits in hyphenated groups.
            return m_id.ToString();
        }   
    }
}
