/*
 * Carries a dump-to-disk incident task. SetProperties reads one boolean flag per entity kind from
 * the trigger action's properties, plus the target path from "LocationPath". Each flag goes
 * through HandlePropertyValue, so a missing property means that kind is not dumped. The action
 * runs at the organization site.
 */
using System;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class IncidentDumpToDiskAction : IncidentAction
    {
        public IncidentDumpToDiskAction(TriggerAction action, paRecord record) : base(action, record)
        {
        }

        public bool DumpFolders { get; private set; }
        public bool DumpComputers { get; private set; }
        public bool DumpSessions { get; private set; }
        public bool DumpProcesses { get; private set; }
        public bool DumpAccounts { get; private set; }
        public bool DumpExecutables { get; private set; }
        public bool DumpHosts { get; set; }
        public bool DumpDataStorage { get; private set; }
        public bool DumpDSHA { get; private set; }
        public bool DumpVDisks { get; private set; }
        public bool DumpLogicalDisks { get; set; }
        public bool DumpFsLogixDisks { get; set; }
        public bool DumpNetScalers { get; set; }
        public bool DumpLoadBalancers { get; set; }
        public bool DumpLBServiceGroups { get; set; }
        public bool DumpLBServices { get; set; }
        public bool DumpHDXSessions { get; set; }
        public bool DumpGateways { get; set; }
        public bool DumpSTAs { get; set; }
        public bool DumpNICs { get; set; }
        public string FilePath { get; private set; }

        public override eIncidentTaskType TaskType => eIncidentTaskType.incidntTskTypDumpToDisk;

        protected override void SetProperties()
        {
            // Property keys do not always match the property names here. DumpDataStorage reads
            // "HasDatastores", and DumpLogicalDisks and DumpFsLogixDisks read the singular
            // "HasLogicalDisk" and "HasFsLogixDisk".
            DumpFolders = HandlePropertyValue("HasFolders");
            DumpComputers = HandlePropertyValue("HasComputers");
            DumpSessions = HandlePropertyValue("HasSessions");
            DumpProcesses = HandlePropertyValue("HasProcesses");
            DumpAccounts = HandlePropertyValue("HasAccounts");
            DumpExecutables = HandlePropertyValue("HasExecutables");
            DumpHosts = HandlePropertyValue("HasHosts");
            DumpDataStorage = HandlePropertyValue("HasDatastores");
            DumpDSHA = HandlePropertyValue("HasDSHA");
            DumpLogicalDisks = HandlePropertyValue("HasLogicalDisk");
            DumpFsLogixDisks = HandlePropertyValue("HasFsLogixDisk");
            DumpVDisks = HandlePropertyValue("HasVDisks");
            DumpNetScalers = HandlePropertyValue("HasNetScalers");
            DumpLoadBalancers = HandlePropertyValue("HasLoadBalancers");
            DumpLBServiceGroups = HandlePropertyValue("HasLBServiceGroups");
            DumpLBServices = HandlePropertyValue("HasLBServices");
            DumpHDXSessions = HandlePropertyValue("HasHDXSessions");
            DumpGateways = HandlePropertyValue("HasGateways");
            DumpSTAs = HandlePropertyValue("HasSTAs");
            DumpNICs = HandlePropertyValue("HasNICs");

            // FilePath is left unchanged, null on a new instance, when no "LocationPath" property
            // is present.
            if (_action.Properties.TryGetValue("LocationPath", out TriggerActionProperty prop))
            {
                FilePath = prop.Value;
            }
        }

        /// <summary>
        /// Returns false when the property is absent. Otherwise Convert.ToBoolean parses the text
        /// without regard to case, so "True" and "false" both work and a null value gives false.
        /// Text such as "1" throws FormatException out of SetProperties.
        /// </summary>
        private bool HandlePropertyValue(string propertyName)
        {
            return (_action.Properties.TryGetValue(propertyName, out TriggerActionProperty prop)
                    && Convert.ToBoolean(prop.Value));
        }

        protected override ActionSiteType GetActionType()
        {
            return ActionSiteType.OrganizationSite;
        }
    }
}
