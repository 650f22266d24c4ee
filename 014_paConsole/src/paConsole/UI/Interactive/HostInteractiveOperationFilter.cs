/*
 * Keeps two host maintenance-mode instructions available only where they would change every
 * selected host. RecalcSelection rebuilds the host list from records of entity type Hosts; the add
 * and remove handlers keep that list current. FilterOperation ignores non-basic instructions and
 * instructions that do not allow Hosts. It sends the two maintenance GUIDs to
 * OperationSecurityFilter, which checks the security policy first and then compares host states.
 * The agent version check walks the same host list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.XenDesktop;

namespace paConsole.UI.Interactive
{
    public class HostInteractiveOperationFilter : InteractiveOperationFilter
    {
        List<paHostRecord> _hosts;
        private paConsoleEngine _engine;

        protected const string ENABLED = "Enabled";
        protected const string DISABLED = "Disabled";
        
        public HostInteractiveOperationFilter()
        {
            _hosts = new List<paHostRecord>();
            // The service is cast with "as", so _engine is null when the provider is not a
            // paConsoleEngine.
            _engine = CalnoRix.Services.ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
        }

        public override bool FilterOperation(InteractiveOperation operation)
        {

            try
            {
                if (operation.iOperationType != InstructionType.Basic) return false;
                string guid = Convert.ToString(operation.oOperationId);
                var allowedEntityTypes = InstructionFactory.CreateFactory().GetInstruction(guid).AllowedEntityTypes;
                if (!allowedEntityTypes.Contains(eEntityType.Hosts))
                    return false;
                switch (guid)
                {
                    case "FFBEA141-F88B-48B8-908D-B3179E8F50DA"://Enable maintenance mode
                        // true means turning maintenance mode on, and false means turning it off.
                        return OperationSecurityFilter(true);
                    case "C0CCB501-7A66-41D9-9666-E9E7DC5BBDA6"://Disable maintenance mode 
                        return OperationSecurityFilter(false);
                    default:
                        return false;
                }

            }
            catch (Exception)
            {
                return false;
            }
            


        }

        private bool OperationSecurityFilter(bool isEnable)
        {
        // -- Security 
        if (isEnable && !CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowEnableHostMaintenanceMode())
            return true;

        if (!isEnable && !CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowDisableHostMaintenanceMode())
            return true;

         // Counts hosts whose MaintenanceMode differs from the target, meaning hosts the action
         // would change. The result is false only if that count equals the host total and the
         // total is above zero. Example: enabling with 2 hosts, one already in maintenance: 1 !=
         // 2, so the result is true. Non-host records in the selection are not counted.
         return (_hosts.Count(H => (H.oData.MaintenanceMode != isEnable)) != _hosts.Count) || !(_hosts.Count > 0);

        }

        public override void OnRecordAdded(paRecord record)
        {
            if (record is paHostRecord host)
                _hosts.Add(host);
        }

        public override void OnRecordRemoved(paRecord record)
        {
            if (record is paHostRecord host)
                _hosts.Remove(host);
        }

        public override void OnSelectionCleared()
        {
            _hosts.Clear();
        }

        public override void RecalcSelection(IEnumerable<paRecord> selection)
        {
            OnSelectionCleared();

            // Count() enumerates the selection once here, and the foreach enumerates it a second
            // time.
            if (selection.Count() <= 0)
            {
                return;
            }
            foreach (var record in selection)
            {
                if(record.EntityType == eEntityType.Hosts) 
                OnRecordAdded(record);
            }
        }

        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            foreach (var host in _hosts)
            {
                // Returns false at the first host whose Hypervisor fails the version check. An
                // empty host list returns true.
                if (!CheckMinSupportedClientAgentVersion(minVersion, host.Hypervisor))
                    return false;
            }
            return true;
        }

    }
}
