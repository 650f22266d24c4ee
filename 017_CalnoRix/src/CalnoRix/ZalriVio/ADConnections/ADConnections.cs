/*
 * Declares the serializable enums for export entity types and time-period units. Both carry
 * DataContract and EnumMember so they can cross service boundaries. Most ExportEntityType members
 * also carry a Description label, which for some members differs from the member name.
 */
namespace CalnoRix.ZalriVio.ADConnections
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using CalnoRix.ZalriVio.Common;
    using CalnoRix.ZalriVio.Performance;

    /// <summary>
    /// Members are numbered implicitly from 0 in declaration order, so default(ExportEntityType) is
    /// Folders, not None. None is 19 and FsLogixDisks is 20, so inserting a member before them
    /// changes their numbers.
    /// </summary>
    [DataContract, Serializable]
    public enum ExportEntityType
    {
        #region Users
        [EnumMember, Description("Folders")]
        Folders,
        /// <summary>
        /// The Description label is "Machines", not the member name.
        /// </summary>
        [EnumMember, Description("Machines")]
        Computers,
        #endregion Users

        #region Service Tab
        [EnumMember, Description("Sessions")]
        Sessions,
        [EnumMember, Description("Processes")]
        Processes,
        #endregion Service Tab

        #region appM Tab
        /// <summary>
        /// The Description label is "Accounts", not the member name.
        /// </summary>
        [EnumMember, Description("Accounts")]
        Users,
        /// <summary>
        /// The Description label is "Applications", not the member name.
        /// </summary>
        [EnumMember, Description("Applications")]
        Executables,
        #endregion appM Tab

        #region Performance Tab
        [EnumMember, Description("Hosts")]
        Hosts,
        [EnumMember, Description("Datastores")]
        Datastores,
        [EnumMember, Description("DSHAs")]
        DSHAs,
        [EnumMember, Description("vDisks")]
        vDisks,
        [EnumMember, Description("LogicalDisks")]
        LogicalDisks,
        [EnumMember, Description("NetScalers")]
        NetScalers,
        [EnumMember, Description("LoadBalancers")]
        LoadBalancers,
        [EnumMember, Description("LBServiceGroups")]
        LBServiceGroups,
        [EnumMember, Description("LBServices")]
        LBServices,
        [EnumMember, Description("HDXSessions")]
        HDXSessions,
        [EnumMember, Description("Gateways")]
        Gateways,
        /// <summary>
        /// STAs and NICs have no Description attribute, unlike the members above them.
        /// </summary>
        [EnumMember]
        STAs,
        [EnumMember]
        NICs,
        #endregion Performance Tab

        [EnumMember]
        None,
        [EnumMember, Description("FsLogixDisks")]
        FsLogixDisks
    }

    /// <summary>
    /// Minutes is 0 and is therefore the default value.
    /// </summary>
    [DataContract, Serializable]
    public enum TimePeriodType
    {
        [EnumMember]
        Minutes,
        [EnumMember]
        Hours,
        [EnumMember]
        Days
    }
}
