/*
 * Carries a computer's attributes, plus update, deletion and identifier fields, as a protobuf-net
 * serializable contract. Each property is bound to a fixed field number, and GetKey exposes
 * ComputerId as the value the IConfigurationContract interface asks for.
 */
#pragma warning disable

using ProtoBuf;
using CalnoRix.Configuration.Communicaton.Models;

namespace CalnoRix.Configuration.Models
{
    /// <summary>
    /// ProtoContract lets protobuf-net serialize the class, and the public parameterless
    /// constructor gives it a way to create instances when reading.
    /// </summary>
    [ProtoContract]

    public class ComputerAttributesModelContract : IConfigurationContract
    {
        #region Properties

        /// <summary>
        /// Field numbers, not property names, identify values on the wire, so renumbering or
        /// reusing a number breaks reading of data written with the old numbers.
        /// </summary>
        [ProtoMember(1)]
        public string ComputerId { get; set; }

        [ProtoMember(2)]
        public string OSCaption { get; set; }

        [ProtoMember(3)]
        public string SystemType { get; set; }

        [ProtoMember(4)]
        public int CPUCount { get; set; }

        [ProtoMember(5)]
        public ulong TotalRAM { get; set; }

        [ProtoMember(6)]
        public int DomainRole { get; set; }

        [ProtoMember(7)]
        public string OSServicePack { get; set; }

        [ProtoMember(8)]
        public string Manufacturer { get; set; }

        [ProtoMember(9)]
        public string Model { get; set; }

        [ProtoMember(10)]
        public string PhysicalAddresses { get; set; }

        [ProtoMember(11)]
        public int HighestSessionCount { get; set; }

        [ProtoMember(12)]
        public bool IsHyperVHost { get; set; }

        [ProtoMember(13)]
        public string HyperVClusterName { get; set; }

        [ProtoMember(14)]
        public string HyperVConnectionID { get; set; }

        [ProtoMember(15)]
        public string CPUModel { get; set; }

        [ProtoMember(16)]
        public int CPUSpeed { get; set; }

        [ProtoMember(17)]
        public int CPUCores { get; set; }

        [ProtoMember(18)]
        public int CPUSockets { get; set; }

        [ProtoMember(19)]
        public long UpdateTimestamp { get; set; }

        [ProtoMember(20)]
        public bool IsDeleted { get; set; }

        [ProtoMember(21)]
        public bool KeyChainItemKey { get; set; }

        [ProtoMember(22)]
        public int Id { get; set; }
        #endregion
        public ComputerAttributesModelContract()
        {

        }

        /// <summary>
        /// Returns ComputerId as is, so the key is null until ComputerId is assigned.
        /// </summary>
        public string GetKey()
        {
            return ComputerId;
        }
    } 
}
