using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ZalriVio.Common.Enums;

namespace ZalriVio.SBA.Common.Contracts
{
    /// <summary>
    /// Every value type here is nullable so that [Required] can reject a field the caller left out;
    /// a plain bool or int would always hold a value and pass. DataMember Order numbers fix wire
    /// positions, so existing numbers must not be reused or reordered.
    /// </summary>
    [DataContract]
    public class SbaExecutionDescriptorDataContract
    {
        /// A bitmask value specifying which computers and layers this Sba can execute against.

        [Required]
        [DataMember(Order = 1)]
        public long? AllowedEntitiesEx { get; set; }

        /// <summary>
        /// Required like AllowedEntitiesEx; nullable so an omitted value fails validation instead
        /// of defaulting to zero.
        /// </summary>
        [Required]
        [DataMember(Order = 2)]
        public long? AtomicEntityEx { get; set; }

        /// The script documenting the automation to do.

        [Required]
        [RegularExpression(@"^[a-zA-Z0-9\+/]*={0,2}$")]
        [DataMember(Order = 3)]
        public string ScriptData { get; set; }

        /// IsCompressed indicator for ScriptData content property.

        [Required]
        [DataMember(Order = 4)]
        public bool? IsCompressed { get; set; }

        /// Instructs to attempt to execute the script in interactive mode when possible.

        [Required]
        [DataMember(Order = 5)]
        public bool? Interactive { get; set; }

        /// The type of the alternative credentials to be used when executing the Sba.

        [EnumDataType(typeof(AlternativeCredentialsType))]
        [DataMember(Order = 6)]
        [Required]
        public AlternativeCredentialsType? AltCredentialsType { get; set; }
        
        /// Maximum amount of time the Sba may run.

        [Required]
        [DataMember(Order = 7)]
        public int? Timeout { get; set; }

        /// The language in which the script is written.

        [Required]
        [EnumDataType(typeof(ScriptType))]        
        [DataMember(Order = 8)]
        public ScriptType? ScriptType { get; set; }

        /// Policy for resolving ambiguous Timeout situations

        [Required]
        [EnumDataType(typeof(ScriptTimeoutPolicy))]
        [DataMember(Order = 9)]
        public ScriptTimeoutPolicy? TimeoutPolicy { get; set; }

        /// Specifies whether this Sba may be executed multiple times simultaneously on the same entity by different requests or only 
        /// allowed to run once on each target (blocking)

        [Required]
        [EnumDataType(typeof(ScriptConcurrencyMode))]
        [DataMember(Order = 10)]
        public ScriptConcurrencyMode? ConcurrencyMode { get; set; }

        /// Indicates in which context the Sba will be executed.

        [Required]
        [EnumDataType(typeof(SBAExecutionContext))]
        [DataMember(Order = 11)]
        public SBAExecutionContext? ExecutionContext { get; set; }

        /// The list of arguments permitted to be passed to the Sba.

        [DataMember(Order = 12)]
        public System.Collections.Generic.IDictionary<string, SbaArgumentDescriptorDataContract> Arguments { get; set; }

        /// Instructions on usage of Sba.

        [DataMember(Order = 13)]
        public string InstructionsExecutionOnComputer { get; set; }

        /// A list of entity types on which this Sba can be executed.

        [DataMember(Order = 14)]
        public System.Collections.Generic.IReadOnlyCollection<ulong> AllowedEntityTypes { get; set; }
    }
}
