using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using CalnoRix.ZalriVio.Client.Adapters;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Terminal;
using CalnoRix.ZalriVio.Client.UIEntities;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Instructions
{
    public class InstalledSoftwareUsersControllerEventHandler : EngineActionEventHandler
    {
        public InstalledSoftwareUsersControllerEventHandler()
            : base()
        {
        }

        /// <summary>
        /// Hives from all selected records are gathered first, then keyed into a StringDictionary,
        /// which lower-cases keys and throws ArgumentException on a duplicate key. Two records
        /// producing the same hive make Add throw, and nothing here catches it.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            List<string> hives = new List<string>();
            foreach (paRecord record in e.SelectedRecords)
            {
                hives.AddRange(GetHives(record));
            }

            StringDictionary hivesSD = new StringDictionary();
            foreach (string hive in hives)
            {
                hivesSD.Add(hive, hive);
            }

            // The order matters: the view type is switched, its default list is selected and
            // cleared, the new instances are added, and only then the Controllers view is shown.
            UIManager.SwitchControllersView(Dashboards.Shared.Interfaces.ControllersViewType.InstalledSoftwaresUsers);
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(Dashboards.Shared.Interfaces.ControllersViewType.InstalledSoftwaresUsers);
            UIManager.ControllersUiManager.AddInstances(Dashboards.Shared.Interfaces.ControllersViewType.InstalledSoftwaresUsers, hivesSD);
            UIManager.SwitchToView(eUserView.Controllers, true);
        }

        /// <summary>
        /// Returns an empty list for any entity type other than Session or Account.
        /// </summary>
        public List<string> GetHives(paRecord oRecord)
        {
            List<string> hives = new List<string>();

            if (oRecord.EntityType == eEntityType.Session)
            {
                paSessionRecord sessionRecord = oRecord as paSessionRecord;
                string hive = sessionRecord.oMachine.NetBios + ":" + sessionRecord.oData.sUserDomain + "\\" + sessionRecord.oData.sUserName + ";" + sessionRecord.oData.sAccountSid;
                hives.Add(hive);
            }
            else if (oRecord.EntityType == eEntityType.Account)
            {
                paAccountRecord accountRecord = oRecord as paAccountRecord;
                hives.AddRange(GetAccountHives(accountRecord));
            }

            return hives;
        }

        public List<string> GetAccountHives(paAccountRecord oAccountRecord)
        {
            // Related entities are searched in both directions from the account and may include
            // other types, hence the type check in the loop.
            HashSet<paRecord> relatedMachines = Engine.GetProvider<IRelatedEntitiesProvider>().GetRelatedEntities(oAccountRecord, eEntityType.Machine, RelationTraversalModes.UpAndDown);                        
            List<string> hives = new List<string>();
            string[] domainUserName = oAccountRecord.oData.sName.Split(new[] { '\\' });
            
            foreach (paRecord machine in relatedMachines)
            {
                if (machine.EntityType == eEntityType.Machine)
                {
                    paMachineRecord machineRecord = machine as paMachineRecord;
                    string hive = machineRecord.NetBios + ":" + domainUserName[0] + "\\" + domainUserName[1] + ";" + oAccountRecord.oData.sAccountSid;
                    hives.Add(hive);
                }
            }

            return hives;
        }

        public override void OnActionDone(paAction oAction)
        {
        }

        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
