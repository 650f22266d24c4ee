using System;

namespace CalnoRix.DrateVio.Lib.Templates
{
    /// <summary>
    /// Registry Value Type
    /// </summary>
    public enum eRegistryValueType
    {
        /// <summary>
        /// String value
        /// </summary>
        [System.ComponentModel.Description("String Value")]
        String,
        /// <summary>
        /// Binary value
        /// </summary>
        [System.ComponentModel.Description("Binary Value")]
        Binary,
        /// <summary>
        /// DWORD value
        /// </summary>
        [System.ComponentModel.Description("DWORD Value")]
        DWORD,
        /// <summary>
        /// QWORD Value
        /// </summary>
        [System.ComponentModel.Description("QWORD Value")]
        QWORD,
        /// <summary>
        /// Multi String Value
        /// </summary>
        [System.ComponentModel.Description("Multi-String Value")]
        MultiString,
        /// <summary>
        /// Expandable String Value
        /// </summary>
        [System.ComponentModel.Description("Expandable String Value")]
        ExpandableString,
    }
}
