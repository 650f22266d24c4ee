/*
 * Holds two sets of fixed text constants for computer criteria and session criteria, with no logic
 * of their own.
 */
using System.Windows.Forms;
using ZalriVio.Common.Core.Definitions;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.BackendStore.Definitions;
using CalnoRix.ZalriVio.Client.Forms;
using ZalriVio.Configuration.Contracts.DataContracts;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.eEntityTypeExtensions;

namespace CalnoRix.ZalriVio.Client.StressSettings
{
    public class ComputersCriteria
    {
        /// <summary>
        /// The value "All" also appears in SessionsCriteria, so the text alone does not tell which
        /// set it came from.
        /// </summary>
        public const string All = "All";
        public const string WorkStation = "Workstation";
        public const string GeneralPServer = "General Purpose Server";
        public const string TerminalServer = "Terminal Server";
    }

    /// <summary>
    /// Strings compare exactly, so "User Sessions" must match this spacing and case.
    /// </summary>
    public class SessionsCriteria
    {
        public const string All = "All";
        public const string Services = "Services";
        public const string UserSessions = "User Sessions";
    }
}
