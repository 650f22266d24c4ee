using System;
using System.Collections.Generic;

using CalnoRix.General;
using Dashboards.Shared.Interfaces;
using paCommon.Core.InventoryController;
using System.Collections.Specialized;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Event handler registered to run as an inproc action
    /// </summary>
    public class InstalledSoftwareUsersControllerEventHandler : EngineActionEventHandler
    {
        public InstalledSoftwareUsersControllerEventHandler()
        {
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            List<string> hives = new List<string>();

            foreach (paRecord record in e.SelectedRecords)
            {
                hives.AddRange(GetHives(record));
            }

            StringDictionary stringDictionary = new StringDictionary();

            // StringDictionary keys are case-insensitive and Add throws ArgumentException on a key
            // already present, so entries must be unique across all selected records.
            foreach (string record in hives)
            {
                stringDictionary.Add(record, record);
            }

            UIManager.SwitchControllersView(ControllersViewType.InstalledSoftwaresUsers);
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(ControllersViewType.InstalledSoftwaresUsers);
            UIManager.ControllersUiManager.AddInstances(ControllersViewType.InstalledSoftwaresUsers, stringDictionary);
            UIManager.SwitchToView(eUserView.Controllers, true);
        }

        public List<string> GetAccountHives(paAccountRecord oAccountRecord)
        {
            HashSet<paRecord> relatedEntities = Engine.GetProvider<IRelatedEntitiesProvider>().GetRelatedEntities(oAccountRecord, EntityTypes.Machine, RelationTraversalModes.UpAndDown);
            List<string> stringList = new List<string>();
            string[] strArray = oAccountRecord.oData.sName.Split('\\');
            foreach (paRecord record in relatedEntities)
            {
                // Only machine entities yield an entry, even though the provider was already asked
                // for machines.
                if (record.EntityType == eEntityType.Machine)
                {
                    paMachineRecord oMachine = record as paMachineRecord;
                    string str = oMachine.NetBios + ":" + strArray[0] + "\\" + strArray[1] + ";" + oAccountRecord.oData.sAccountSid;
                    stringList.Add(str);
                }
            }
            return stringList;
        }

        public List<string> GetHives(paRecord oRecord)
        {
            List<string> stringList = new List<string>();

            // Session records take the machine from the session itself, and the domain, user name
            // and SID from its data.
            if (oRecord.EntityType == eEntityType.UserSession)
            {
                paSessionRecord oSessionRecord = oRecord as paSessionRecord;
                string str = oSessionRecord.oMachine.NetBios + ":" + oSessionRecord.oData.sUserDomain + "\\" + oSessionRecord.oData.sUserName + ";" + oSessionRecord.oData.sAccountSid;
                stringList.Add(str);
            }
            else if (oRecord.EntityType == eEntityType.Account)
            {
                paAccountRecord oAccountRecord = oRecord as paAccountRecord;
                stringList.AddRange(GetAccountHives(oAccountRecord));
            }

            return stringList;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
