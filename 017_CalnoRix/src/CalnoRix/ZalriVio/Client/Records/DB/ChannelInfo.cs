using System;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// A connected channel of the records store: the record of the connected source (computer,
    /// site or connection), under the channel's id and name.
    /// </summary>
    public class ChannelInfo
    {
        public ChannelInfo(paRecord record, Guid id, string name)
        {
            Record = record;
            Id = id;
            Name = name;
        }

        public paRecord Record { get; private set; }

        public Guid Id { get; private set; }

        public string Name { get; private set; }
    }
}
