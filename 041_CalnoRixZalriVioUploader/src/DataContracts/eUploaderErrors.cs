/*
 * Numeric error codes for the uploader's WCF messages, each explicitly numbered from 0 to 26 and
 * marked as an EnumMember. Responses carry these values as a plain int in
 * UploaderBaseResponse.ErrorCode rather than as the enum itself. UploaderBaseResponse.OnError sets
 * AmazonException for S3 failures and otherwise copies the code from an uploader exception.
 * Because the numbers are explicit, reordering members does not change the integers already
 * exchanged with clients.
 */
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [System.Runtime.Serialization.DataContract]
    public enum eUploaderErrors
    {
        /// <summary>
        /// Zero is also the default ErrorCode of a new UploaderBaseResponse, so an unset code reads
        /// as General.
        /// </summary>
        [System.Runtime.Serialization.EnumMember] General = 0,
        [System.Runtime.Serialization.EnumMember] NotMaster = 1,
        [System.Runtime.Serialization.EnumMember] HashIncorrect = 2,
        [System.Runtime.Serialization.EnumMember] OffsetIncorrect = 3,
        [System.Runtime.Serialization.EnumMember] PreviousTicketMistmatch = 4,
        [System.Runtime.Serialization.EnumMember] TicketNotFound = 5,
        [System.Runtime.Serialization.EnumMember] ChainClosed = 6,
        [System.Runtime.Serialization.EnumMember] OrederMistmatch = 7,
        [System.Runtime.Serialization.EnumMember] OlderData = 8,
        [System.Runtime.Serialization.EnumMember] StartChainMissed = 9,
        [System.Runtime.Serialization.EnumMember] TicketExistsOnCreate = 10,
        [System.Runtime.Serialization.EnumMember] UnreachableStorage = 11,
        [System.Runtime.Serialization.EnumMember] UploaderTokenCreationFailed = 12,
        [System.Runtime.Serialization.EnumMember] SchemaIdError = 13,
        [System.Runtime.Serialization.EnumMember] DBVersionMismatch = 14
        , [System.Runtime.Serialization.EnumMember] MissingData = 15,
        [System.Runtime.Serialization.EnumMember] CorruptedFile = 16,
        [System.Runtime.Serialization.EnumMember] CorruptedFileDepricated = 17,
        [System.Runtime.Serialization.EnumMember] ServiceOffline = 18,
        [System.Runtime.Serialization.EnumMember] InPenalty = 19,
        [System.Runtime.Serialization.EnumMember] MonitorTimeTooSkewed = 20,
        [System.Runtime.Serialization.EnumMember] JsonUploadFailed = 21,
        [System.Runtime.Serialization.EnumMember] RegionChanged = 22,
        [System.Runtime.Serialization.EnumMember] ChainFaulted = 23,
        [System.Runtime.Serialization.EnumMember] ReCheckCandidates = 24,
        /// <summary>
        /// UploaderBaseResponse.OnError assigns this code whenever the exception is an
        /// AmazonS3Exception.
        /// </summary>
        [System.Runtime.Serialization.EnumMember] AmazonException = 25,
        [System.Runtime.Serialization.EnumMember] AliasIsNullException = 26
    }
}
