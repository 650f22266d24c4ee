/*
 * Result and error types for starting a search: a generic holder of iterators with an optional
 * partial-data warning, and a serializable record of how many nodes took part and which were
 * missing.
 */
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class SearchInitResult<T>
    {
        public SearchInitResult(T[] iterators, PartialDataWarning warning = null)
        {
            Iterators = iterators;
            PartialData = warning;
        }

        public T[] Iterators { get; private set; }
        public PartialDataWarning PartialData { get; private set; }
    }

    /// <summary>
    /// Serializable by both DataContract and protobuf; the ProtoMember numbers identify fields on
    /// the wire, so changing them breaks compatibility with existing data.
    /// </summary>
    [DataContract, ProtoBuf.ProtoContract]
    public class PartialDataError
    {
        /// <summary>
        /// Parameterless constructor for deserializers; the remaining fields are filled through
        /// their setters.
        /// </summary>
        public PartialDataError() { }

        public PartialDataError(double acceptableThresholdCrossedPerc)
        {
            this.acceptableThresholdCrossedPerc = acceptableThresholdCrossedPerc;
        }

        [DataMember, ProtoBuf.ProtoMember(1)]
        public int totalNodes { get; set; }

        [DataMember, ProtoBuf.ProtoMember(2)]
        public int includedNodes { get; set; }

        [DataMember, ProtoBuf.ProtoMember(3)]
        public double acceptableThresholdCrossedPerc { get; set; }

        [DataMember, ProtoBuf.ProtoMember(4)]
        public string[] missingNodes { get; set; }
    }
}
