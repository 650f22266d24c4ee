/*
 * Translates topology filter counter field names into the field names SolVE uses, through one
 * static lookup table shared by every instance. The indexer maps a single name and throws when the
 * table has no entry for it. FieldNames lists every name the table knows, so callers can enumerate
 * fields before asking for their translations. Instances hold no state of their own, so any
 * instance gives the same answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Instructions;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Instructions.LogicalFunctions;
using CalnoRix.ZalriVio.Instructions.Literals;
using CalnoRix.ZalriVio.Client.ConnectionTools;
using CalnoRix.ZalriVio.Instructions.Variables;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors
{
    public class TopologyCountersFieldsNamesResolution
    {
        //Topology filter counts fields and their translation to fields in SolVE
        public static readonly Dictionary<string, string> FieldNameToSolVEName = new Dictionary<string, string>
        {
            //General - always applies
            {"MonitorsCount", "monitors"},
            {"Machines","allComputers"},
            {"Processes","processes"},
            {"MonitoredProcesses","monitoredProcesses"},
            {"TotalSessions", "sessions"},
            {"UserSessions", "userSessions"},
            {"Datacenters","dataCenters"},
            {"Clusters","clusters"},
            
            //Virtualization - applies for vCenter and XenServer
            {"HostCount","hosts"},
            {"GPUs","gpus"},
            {"vGPUs","vgpus"},
            {"ManagedComputerCount","agents"},
            {"VMHostCount","vms"}, 
            {"vdaMachines","vdas"},
            {"AwsInstances","awsInstances"},

            {"DatastoreCount","dataStores"},
            //Citrix VDI - applies only for Citrix environments
            {"FolderxdUserSessions","xdSessions"},
            {"xdDeliveryGroups","deliveryGroups"},
            {"CitrixAndCloudConnections","citrix"},
            {"ObviNexConnections","obviNex"},
            {"CitrixConnections","citrixNoCloud"},
            {"xdBrokersCount","brokers"},
            {"xdPublishedApplications","publishedApps"},
            
            //Netscaler - applies for Citrix environment with Netscaler settings
        {"NetScalerAppliances","netScalers"},
            {"LoadBalancers","loadBalancers"},
            {"Gateways","gateways"},

        {"HzTotalUserSessions","hzSessions"},
            {"HzDesktopPools","desktopPools"},
            {"HzAppsCount","applicationPools"},
            {"HzFarms","farms"},
            {"HorizonConnections","pods"},
            {"HzConnectionServers","connectionServers"},
            {"HzMachinesWithoutConnectionServersCount","hzVdas"},
            {"ConnectorCount","cloudConnectors"},
            {"HzUagCount","uag"},
            {"HzUagNicCount","uagNics"},

            //Azure
            {"AzureSubscriptions","azSubscriptions"},
            {"AzureResourceGroups","azResourceGroups"},
            {"AzureMachines","azMachines"},                        
            {"AvdHostPoolCount","avdHostPools"},
            {"AvdApplicationGroupCount","avdApplicationGroups"},
            {"AvdMachines","avdMachines"},
            {"AvdUserSessionCount","avdUserSessions"},
            {"AvdRemoteAppCount","avdRemoteApps"},
            {"AvdWorkspaceCount","avdWorkspaces"},
            {"FSLogixDisksCount","fsLogixDisks"},
            {"LogicalDisksCount", "logicalDisks"},
            {"VirtualDisksCount", "virtualDisks"},

            //Licenses
            {"CitrixLicenseServersCount","citrixLicenseServers"},
            {"NetScalerTotalHDXSessions","hdxSessions"}
        };



        /// <summary>
        /// For example, this["Machines"] returns "allComputers". A null fieldName makes ContainsKey
        /// throw ArgumentNullException before the custom message is reached.
        /// </summary>
        public string this[string fieldName]
        {
            get
            {
                // An unknown name raises a plain Exception carrying the name, not the
                // KeyNotFoundException the dictionary would throw by itself.
                if (!FieldNameToSolVEName.ContainsKey(fieldName) )
                {
                    throw new Exception("Field mapping for '" + fieldName + "' does not exit.");
                }
                return FieldNameToSolVEName[fieldName];
            }

        }

        public string[] FieldNames
        {
            // ToArray builds a new array on each call, so callers may change it without touching
            // the table. Its order is the dictionary's enumeration order, which Dictionary does
            // not guarantee.
            get { return FieldNameToSolVEName.Keys.ToArray(); }
        }

    }
}
