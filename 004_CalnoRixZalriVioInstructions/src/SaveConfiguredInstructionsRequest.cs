/*
 * Defines the request that carries the list of configured instructions to save, and a response
 * with no members. It also defines the uint ActionPropertyType values. These mix direction kinds
 * (In, Out, InOut, Internal, Messages) with type names and display flags in one enum.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SaveConfiguredInstructionsRequest
    {
        /// <summary>
        /// List of configured instructions.
        /// </summary>
        [DataMember]
        public List<InstructionInfoConfiguration> InstrcutionsConfiguration { get; set; }
    }

    /// <summary>
    /// Carries nothing back. A reply only shows that the save call returned.
    /// </summary>
    public class SaveConfiguredInstructionsResponse
    {
    }

    [DataContract]
    public enum ActionPropertyType : uint
    {
        [EnumMember]
        In = 0,
        [EnumMember]
        Out = 1,
        [EnumMember]
        InOut = 2,
        [EnumMember]
        Internal = 3,
        [EnumMember]
        Messages = 4,
        /// <summary>
        /// Members without a value count up from Messages = 4, so String is 5 and ReadCloudResponse
        /// is 39. Inserting or reordering a member here shifts every later number.
        /// </summary>
        [EnumMember] String,
        [EnumMember] STRING,
        [EnumMember] Text,
        [EnumMember] Object,
        [EnumMember] OBJECT,
        [EnumMember] Int,
        [EnumMember] Int32,
        [EnumMember] Integer,
        [EnumMember] UInt32,
        [EnumMember] UInt64,
        [EnumMember] Byte,
        [EnumMember] Number,
        [EnumMember] NUMBER,
        [EnumMember] Boolean,
        [EnumMember] BOOLEAN,
        [EnumMember] Bool,
        [EnumMember] BooleanAsText,
        [EnumMember] HiddenBoolean,
        [EnumMember] StringArray,
        [EnumMember] CollectionOfStrings,
        [EnumMember] Folder,
        [EnumMember] iLong,
        [EnumMember] iLabel,
        [EnumMember] iString,
        /// <summary>
        /// C# names are case-sensitive, so INTERNAL (29) is a separate member from Internal (3).
        /// </summary>
        [EnumMember] INTERNAL,
        [EnumMember] Predefined,
        [EnumMember] Hidden,
        [EnumMember] Visible,
        [EnumMember] Optional,
        [EnumMember] IsConfigurable,
        [EnumMember] Setup,
        [EnumMember] Output,
        [EnumMember] PROVIDER_OUT,
        [EnumMember] MULTIPLE_RESULTS,
        [EnumMember] ReadCloudResponse
    }

}
