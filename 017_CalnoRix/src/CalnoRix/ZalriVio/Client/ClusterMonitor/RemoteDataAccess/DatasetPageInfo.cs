/*
 * Describes one page of a sorted dataset: where the page starts, how many records it holds, and
 * its smallest and largest sort values. It travels over protobuf-net or DataContract
 * serialization, and consumers read it through the IPageInfo members.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{

    [ProtoContract]
    [DataContract]
    public class DatasetPageInfo : IPageInfo
    {
       
        /// <summary>
        /// The protobuf tags 1 to 4 on the properties identify the fields on the wire, so
        /// renumbering them breaks exchange with peers that still use the current tags.
        /// </summary>
        private int offset;
        private PropertyUpdate max;
        private PropertyUpdate min;
        private int count;

        public DatasetPageInfo()
        {
        }

        /// <summary>
        /// Offset, relative to the entire dataset/dataproperty
        /// </summary>
        [ProtoMember(1)]
        [DataMember]
        public int Offset
        {
            get => offset;
            set => offset = value;
        }

        /// <summary>
        /// Max value in the page
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public PropertyUpdate Max
        {
            get => max;
            set => max = value;
        }

        /// <summary>
        /// Min value in the page
        /// </summary>
        [ProtoMember(3)]
        [DataMember]
        public PropertyUpdate Min
        {
            get => min;
            set => min = value;
        }

        /// <summary>
        /// Number of records in this page
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public int Count
        {
            get => count;
            set => count = value;
        }

        int IPageInfo.PageOffset() => Offset;

        /// <summary>
        /// This is null when Max is unset or when its Value does not implement IComparable, so
        /// range comparisons must allow for null; the same holds for MinValue.
        /// </summary>
        IComparable IPageInfo.MaxValue() => this.Max?.Value as IComparable;

        IComparable IPageInfo.MinValue() => this.Min?.Value as IComparable;

        int IPageInfo.Count() => Count;
    }
}
