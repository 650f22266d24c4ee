/*
 * Holds six agent options, each marked with ConfigAttribute: default port, ping and prerequisite
 * checks, temporary mode, the upgrade flag and the keep-connected interval. An instance can be
 * built empty, copied from a cuAgentSettings, or overwritten in place from another AgentSettings
 * through Set. Both copy paths assign the same six properties, so a property added to this class
 * must be added to both, or it will silently keep its old value when copied.
 */
using System.Xml.Serialization;
using CalnoRix.ZalriVio.Client.Config.CountersSettings;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.General;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Components;
using CalnoRix.ZalriVio.Instructions;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Components.Filtering;
using CalnoRix.XMAP.Configuration;
using CalnoRix.XMAP;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.RuleEngine;


namespace CalnoRix.ZalriVio.Client.Config
{
    public class AgentSettings
    {
        /// <summary>
        /// Leaves every option at its type default, 0 for the integers and false for the flags.
        /// </summary>
        public AgentSettings()
        { }

        [ConfigAttribute]public int DefaultPort { get; set; }
        [ConfigAttribute]public bool CheckPing { get; set; }
        [ConfigAttribute]public bool CheckPreRequisites { get; set; }
        [ConfigAttribute]public bool IsTemporaryMode { get; set; }
        [ConfigAttribute]public bool AutUpgrade { get; set; }
        [ConfigAttribute]public int KeepConnectedInterval { get; set; }

        /// <summary>
        /// galriRa is dereferenced for each property, so it must not be null.
        /// </summary>
        public AgentSettings(cuAgentSettings galriRa)
        {
            this.AutUpgrade = galriRa.AutUpgrade;
            this.CheckPing = galriRa.CheckPing;
            this.CheckPreRequisites = galriRa.CheckPreRequisites;
            this.DefaultPort = galriRa.DefaultPort;
            this.IsTemporaryMode = galriRa.IsTemporaryMode;
            this.KeepConnectedInterval = galriRa.KeepConnectedInterval;
        }

        /// <summary>
        /// Overwrites this instance in place rather than creating a new one, so every holder of a
        /// reference to it sees the new values at once.
        /// </summary>
        public void Set(AgentSettings galriRa)
        {
            this.AutUpgrade = galriRa.AutUpgrade;
            this.CheckPing = galriRa.CheckPing;
            this.CheckPreRequisites = galriRa.CheckPreRequisites;
            this.DefaultPort = galriRa.DefaultPort;
            this.IsTemporaryMode = galriRa.IsTemporaryMode;
            this.KeepConnectedInterval = galriRa.KeepConnectedInterval;
        }
    }
}
