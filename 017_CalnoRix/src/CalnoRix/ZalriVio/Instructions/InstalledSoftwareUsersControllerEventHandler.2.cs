using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class InstalledSoftwareUsersControllerEventHandler : EngineActionEventHandler
    {
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            List<String> users = new List<string>();

            foreach (var item in e.SelectedRecords)
            {
                // Records that are neither sessions nor accounts add no strings.
                users.AddRange(GetHives(item));
            }

            var initialItemList = new StringDictionary();

            foreach (var user in users)
            {
                // StringDictionary keys are case-insensitive and Add throws ArgumentException on a
                // repeated key, so two records that yield the same hive end the method before the
                // UI is touched.
                initialItemList.Add(user, user);
            }

            // The order is: switch the controllers view, clear and fill its default list, and only
            // then bring the Controllers view to the front.
            UIManager.SwitchControllersView(ControllersViewType.InstalledSoftwaresUsers);
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(ControllersViewType.InstalledSoftwaresUsers);
            UIManager.ControllersUiManager.AddInstances(ControllersViewType.InstalledSoftwaresUsers, initialItemList);
            UIManager.SwitchToView(eUserView.Controllers, true);
         }


        public List<string> GetAccountHives(paAccountRecord oAccountRecord)
        {

            var relatedMachines = Engine.GetProvider<IRelatedEntitiesProvider>().GetRelatedEntities(oAccountRecord, EntityTypes.Machine, RelationTraversalModes.UpAndDown);
            List<String> machines = new List<string>();
            var userAndDomain = oAccountRecord.oData.sName.Split('\\');

            foreach (var relatedMachine in relatedMachines)
            {

                // Only entities reporting the Machine type are used, and each is cast to
                // paMachineRecord to read its NetBios name.
                if (relatedMachine.EntityType == EntityTypes.Machine)
                {
                    var convertedMachine = relatedMachine as paMachineRecord;
                    var machineHive = $"{convertedMachine.NetBios}:{userAndDomain[0]}\\{userAndDomain[1]};{oAccountRecord.oData.sAccountSid}";

                    machines.Add(machineHive);
                }
            }


            return machines;
        }
        public List<String> GetHives(paRecord oRecord)
        {
            var Hives = new List<string>();

            switch (oRecord.EntityType)
            {
                case EntityTypes.Session:
                    {
                        var session = oRecord as paSessionRecord;
                        string Hive = $"{session.oMachine.NetBios}:{session.oData.sUserDomain}\\{session.oData.sUserName};{session.oData.sAccountSid}";
                        Hives.Add(Hive);
                    }
                    break;
                case EntityTypes.Account:
                    {
                        var account = oRecord as paAccountRecord;
                        Hives.AddRange(GetAccountHives(account));
                    }
                    break;
                default:
                    break;
            }

            return Hives;
        }

        public override bool HasUIComponent => false;
    }
}
