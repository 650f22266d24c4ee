/*
 * Defines the request and response contracts for association operations, marked for both
 * DataContract and protobuf serialization. A failed operation is written into a response: OnError
 * turns an exception into the Failure, ErrorCode, ErrorMessage and Blocking fields.
 * ExamineResponse turns those fields back into a thrown AssociationException. TransactionInfo
 * identifies a transaction, and only its TransactionId and LinkOrder are serialized.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract]
    [ProtoContract]
    public class AssociationBaseRequest
    {
        public AssociationBaseRequest() { }

        [ProtoMember(1)]
        [DataMember]
        public virtual TransactionInfo TransactionInfo { get; set; }
    }

    [DataContract]
    [ProtoContract]
    [ProtoInclude(21, typeof(ChangeAssociationResponse))]
    [ProtoInclude(22, typeof(DemoteAssociationResponse))]
    [ProtoInclude(23, typeof(MatchRegistrationReponse))]
    [ProtoInclude(24, typeof(UnregisterMatchResponse))]
    [ProtoInclude(25, typeof(BeginMergeResponse))]
    public class AssociationBaseResponse
    {
        public AssociationBaseResponse() { }

        [ProtoMember(1)]
        [DataMember]
        public string NodeId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public bool Failure { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public int ErrorCode { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string ErrorMessage { get; set; }

        [ProtoMember(5)]
        [DataMember]
        public TransactionInfo Blocking { get; set; }

        public void OnError(Exception exp)
        {
            // An aggregate is unwrapped: the first AssociationException among its inner exceptions
            // wins, even if other exceptions come before it.
            if (exp is AggregateException)
            {
                var innerExceptions = ((AggregateException)exp).InnerExceptions.ToArray();
                var firstKnownError = innerExceptions.OfType<AssociationException>().FirstOrDefault();

                if (firstKnownError != null)
                {
                    OnKnownError(firstKnownError);
                    return;
                }
                else if (innerExceptions.Length != 0)
                {
                    // Without a known error, the first inner exception is handled recursively, so
                    // nested aggregates are unwrapped too; an aggregate with no inner exceptions
                    // leaves the response unchanged.
                    OnError(innerExceptions[0]);
                }
            }
            else
            {
                Failure = true;
                // -1 marks an exception that carries no error code of its own.
                ErrorCode = -1;
                ErrorMessage = exp.Message + " ==> " + exp.StackTrace;
            }
        }

        public void OnKnownError(AssociationException exp)
        {
            Failure = true;
            ErrorMessage = exp.Message;
            ErrorCode = exp.ErrorCode;
            Blocking = exp.BlockingTransaction;
        }

        public void ExamineResponse()
        {
            if (Failure)
            {
                // The inner exception is null, so the original stack survives only as text in
                // ErrorMessage.
                throw new AssociationException(ErrorMessage, ErrorCode, null)
                {
                    BlockingTransaction = Blocking
                };
            }
        }

        public bool IsNodeNotFoundError()
        {
            return Failure && ErrorCode == 5;
        }
    }

    [DataContract]
    [ProtoContract]
    public class TransactionInfo
    {
        public TransactionInfo() { }

        [ProtoMember(1)]
        [DataMember]
        public string TransactionId { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public int LinkOrder { get; set; }

        /// <summary>
        /// These internal fields have no ProtoMember or DataMember attribute, so neither serializer
        /// writes them.
        /// </summary>
        internal HashSet<string> NodeIds;

        internal DateTime Timestamp;

        internal int Attempts;

        internal int Sequence;

        internal ErrorDistribution Distribution;

        internal int Depth;

        internal int Score;

        internal int Threshold;

        internal int Generation;

        internal int Revision;

        internal int Slot;

        internal int Rank;
    }
}
