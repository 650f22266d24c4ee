/*
 * Shared enums and delegates for the client namespace: stress colours, deployment status, time
 * units, sort order, and callbacks for open-client responses and removed repository items.
 * eDateInternalFlags packs the days of a month into one uint as bit flags, plus a separate top bit
 * named Last.
 */
using System;
using System.Security;
using System.Windows.Forms;
using System.Linq;
using System.Management;
using System.Resources;
using System.Net.Sockets;
using CalnoRix;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Machines;
using CalnoRix.ZalriVio.Client.Records.NetScalers;
using CalnoRix.ZalriVio.Client.KnowledgeBase;
using CalnoRix.ZalriVio.Client.Records.Processes;
using CalnoRix.ZalriVio.Client.Roles;
using CalnoRix.ZalriVio.Client.Roles.Management;
using CalnoRix.ZalriVio.Client.BestPractices;
using CalnoRix.ZalriVio.Client.ZalriVioServices;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.ActionsPack;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Records.Sessions;
using CalnoRix.ZalriVio.Client.Records.WMEvents;
using CalnoRix.ZalriVio.Client.Records.WMMetrics;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.AlertsEvents;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Values are implicit, so Green=0, Yellow=1 and Red=2.
    /// </summary>
    public enum CounterErrorStressLevel
    {
        Green,
        Yellow,
        Red,
    }
    /// <summary>
    /// Stored as ushort with implicit values: Success=0, Pending=1, Failed=2.
    /// </summary>
    public enum MachineDeploymentStatus : ushort
    {
        Success,
        Pending,
        Failed,
    }
    /// <summary>
    /// Callback that receives an OpenClientResponse.
    /// </summary>
    public delegate void OpenClientCallback(OpenClientResponse response);
    public enum TimeUnits
    {
        Seconds,
        Minutes,
        Hours,
        Days,
    }
    /// <summary>
    /// Handler signature that receives the sender and the paRepositoryItem that was removed.
    /// </summary>
    public delegate void dlgRepositoryItemRemoved(object sender, paRepositoryItem oRemovedItem);
    /// <summary>
    /// None=0, Ascending=1, Descending=2.
    /// </summary>
    public enum eSortedType
    {
        None,
        Ascending,
        Descending,
    }

    #region FlagEnumFlags

    /// <summary> eDateInternalFlags from 1 to 31 </summary>
    [Flags]
    public enum eDateInternalFlags : uint
    {
        None = 0,
        /// <summary>
        /// Day n maps to bit 1&lt;&lt;(n-1), so Ten is 1&lt;&lt;9 = 512 and ThirtyOne is
        /// 1&lt;&lt;30.
        /// </summary>
        one = 1 << 0,
        Two = 1 << 1,
        Three = 1 << 2,
        Four = 1 << 3,
        Five = 1 << 4,
        Six = 1 << 5,
        Seven = 1 << 6,
        Eight = 1 << 7,
        Nine = 1 << 8,
        Ten = 1 << 9,
        Eleven = 1 << 10,
        Twelve = 1 << 11,
        Thirteen = 1 << 12,
        Fourteen = 1 << 13,
        Fifteen = 1 << 14,
        Sixteen = 1 << 15,
        Seventeen = 1 << 16,
        Eighteen = 1 << 17,
        Nineteen = 1 << 18,
        Twenty = 1 << 19,
        TwentyOne = 1 << 20,
        TwentyTwo = 1 << 21,
        TwentyThree = 1 << 22,
        TwentyFour = 1 << 23,
        TwentyFive = 1 << 24,
        TwentySix = 1 << 25,
        TwentySeven = 1 << 26,
        TwentyEight = 1 << 27,
        TwentyNine = 1 << 28,
        Thirty = 1 << 29,
        ThirtyOne = 1 << 30,
        /// <summary>
        /// The unsigned literal 1u is needed because the int constant 1&lt;&lt;31 is negative and
        /// would not convert to the uint base. Last sits in the top bit, separate from the 31 day
        /// flags.
        /// </summary>
        Last = 1u << 31,
        /// <summary>
        /// UInt32.MaxValue sets all 32 bits, so All includes every day flag and Last.
        /// </summary>
        All = UInt32.MaxValue
    };
    #endregion
}
