/*
 * Request and response records for moving a member association, serialized both as DataContract
 * and protobuf. The response packs its status into one Flags byte, and two bool properties read
 * and write single bits of it through shared helpers, so setting one leaves the other intact.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract]
    [ProtoContract]
    public class ChangeAssociationRequest : AssociationBaseRequest
    {
        [DataMember, ProtoMember(1)]
        public override TransactionInfo TransactionInfo { get; set; }

        [DataMember, ProtoMember(2)]
        public AssociationIdInfo Member { get; set; }

        [ProtoMember(3), DataMember]
        public AssociationIdInfo MSA { get; set; }
        
        /// <summary>
        /// The current member association (the assoc to wich member currently belongs)
        /// </summary>
        [DataMember, ProtoMember(4)]
        public AssociationIdInfo CurrentAssoc { get; set; }

        public ChangeAssociationRequest()
        {
        }

        /// <summary>
        /// The existing argument is stored as CurrentAssoc, and the parameter named MSA hides the
        /// property, so this.MSA is needed for the assignment.
        /// </summary>
        public ChangeAssociationRequest(TransactionInfo transactionId, AssociationIdInfo member, AssociationIdInfo MSA, AssociationIdInfo existing) : this()
        {
            TransactionInfo = transactionId;
            Member = member;
            this.MSA = MSA;
            CurrentAssoc = existing;
        }
    }

    [DataContract]
    [ProtoContract]
    public class ChangeAssociationResponse : AssociationBaseResponse
    {
        /// <summary>
        /// Flags which represent the status of this operation.
        /// For instance, the request could succeede, but the association is deleted
        /// </summary>
        [DataMember, ProtoMember(5)]
        public byte Flags { get; set; }

        /// <summary>
        /// Maps to bit value 1 of Flags; only this bit is serialized, not the bool itself.
        /// </summary>
        public bool Deleted
        {
            get => GetProperty(1);
            set => SetProperty(value, 1);
        }

        /// <summary>
        /// Maps to bit value 2 of Flags, independent of Deleted.
        /// </summary>
        public bool NotRelevant
        {
            get => GetProperty(2);
            set => SetProperty(value, 2);
        }

        /// <summary>
        /// Sets or clears only the bits in flagValue and keeps the rest. Example: Flags 3, value
        /// false, flagValue 1 gives 3 &amp; ~1 = 2, so NotRelevant stays true.
        /// </summary>
        private void SetProperty(bool value, byte flagValue)
        {
            if (value)
                Flags |= flagValue;
            else
                Flags = (byte)(Flags & ~flagValue);
        }

        /// <summary>
        /// True only when every bit of flagValue is set; with single-bit values this is a plain bit
        /// test.
        /// </summary>
        private bool GetProperty(byte flagValue)
        {
            return (Flags & flagValue) == flagValue;
        }
    }
}
