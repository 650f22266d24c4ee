/*
 * Builds a fresh map from entity type to a display entry holding the type and its label. Session
 * and Account are added only when isConsoleInCuForVirtualServersMode is false. The map therefore
 * has 17 entries when the flag is false and 15 when it is true.
 */
using System.Collections.Generic;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio;
using log4net;


namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    public static class UITriggerHelper
    {   
        public static Dictionary<eEntityType, InternalEntityType> InitInternalDict(bool isConsoleInCuForVirtualServersMode)
        {
            // Folder and Machine are always present. A new dictionary is built on every call, so a
            // caller can change its copy without affecting other callers.
            Dictionary<eEntityType, InternalEntityType> internalDict = new Dictionary<eEntityType, InternalEntityType>
                {
                    {eEntityType.Folder, new InternalEntityType(eEntityType.Folder,       "Folder")},
                    {eEntityType.Machine,  new InternalEntityType(eEntityType.Machine,    "Machine")},                    
                };
            // Session and Account are the only entries that depend on the flag, and both checks
            // read the same parameter.
            if (!isConsoleInCuForVirtualServersMode)
            {
                internalDict.Add(eEntityType.Session,  new InternalEntityType(eEntityType.Session,    "Session"));
            }

            // Dictionary.Add throws on a key that is already present, so each entity type can
            // appear only once.
            internalDict.Add(eEntityType.Process,  new InternalEntityType(eEntityType.Process,     "Process"));
            
            if (!isConsoleInCuForVirtualServersMode)
            {
                internalDict.Add(eEntityType.Account,  new InternalEntityType(eEntityType.Account,     "Account"));
            }

            // Key and label differ here: ProcessGroup is labeled "Application", and Hypervisor on
            // the next line is labeled "Host".
            internalDict.Add(eEntityType.ProcessGroup,  new InternalEntityType(eEntityType.ProcessGroup,     "Application"));
            internalDict.Add(eEntityType.Hypervisor,  new InternalEntityType(eEntityType.Hypervisor,    "Host"));
            internalDict.Add(eEntityType.Datastore,  new InternalEntityType(eEntityType.Datastore,     "Datastore"));
            internalDict.Add(eEntityType.DSHA, new InternalEntityType(eEntityType.DSHA,      "Datastores on Host"));
           	internalDict.Add(eEntityType.VDisk, new InternalEntityType(eEntityType.VDisk,       "Virtual Disks"));
            internalDict.Add(eEntityType.LogicalDisk, new InternalEntityType(eEntityType.LogicalDisk,       "Logical Disk"));
            // The display text need not match the enum name, for example DSHA shows as
            // "Datastores on Host".
            internalDict.Add(eEntityType.NetScaler, new InternalEntityType(eEntityType.NetScaler,      "NetScaler"));
            internalDict.Add(eEntityType.LoadBalancer, new InternalEntityType(eEntityType.LoadBalancer,     "Load Balancer"));
            internalDict.Add(eEntityType.LBServiceGroup, new InternalEntityType(eEntityType.LBServiceGroup,      "LB Service Group"));
            internalDict.Add(eEntityType.LBService, new InternalEntityType(eEntityType.LBService,          "LB Service"));
			internalDict.Add(eEntityType.Gateway, new InternalEntityType(eEntityType.Gateway,          "Gateway"));
            internalDict.Add(eEntityType.NIC, new InternalEntityType(eEntityType.NIC,    "NIC"));



            return internalDict;
        }       
    }
}
