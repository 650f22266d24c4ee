/*
 * Opens a per-user registry comparison for the selected records. GetHives turns each record into
 * hive strings. A session gives one string built from its machine and user, an account gives the
 * descriptions that ControllersUIManager.GetAccountDescription returns, and any other entity type
 * gives nothing. The strings are merged into a StringDictionary keyed by themselves. The
 * RegistryUsers controllers list is then cleared, filled with them and shown.
 */
using Dashboards.Shared;
using Dashboards.Shared.ControllersWidgets;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using ZalriVio.Common.Infrastructure;
using Dashboards.Shared.Interfaces;


namespace CalnoRix.ZalriVio.Instructions
{
    public class CompareUsersRegistryKeyEventHandler : EngineActionEventHandler
    {
        #region Ctor
        public CompareUsersRegistryKeyEventHandler()
        {

        }
        #endregion

        #region OverrideMethods
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            List<string> oHivesList = new List<string>();
            foreach (paRecord oRecord in e.SelectedRecords)
            {
                oHivesList.AddRange(GetHives(oRecord));
            }

            StringDictionary oInstances = new StringDictionary();
            foreach (string oHive in oHivesList)
            {
                // StringDictionary keys are case-insensitive, so hives that differ only in case
                // collapse to the first one seen. The check also keeps Add from throwing on a
                // repeated hive.
                if (!oInstances.ContainsKey(oHive))
                {
                    oInstances.Add(oHive,oHive);
                }
            }
            UIManager.SwitchControllersView(ControllersViewType.RegistryUsers);
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(ControllersViewType.RegistryUsers);
            UIManager.ControllersUiManager.AddInstances(ControllersViewType.RegistryUsers, oInstances);
            UIManager.SwitchToView(eUserView.Controllers, true);
        }

        public List<string> GetAccountHives(paAccountRecord oAccountRecord)
        {
            // The related-entities provider is fetched from Engine on every call and handed to the
            // description lookup.
            IRelatedEntitiesProvider entitiesProvider = Engine.GetProvider<IRelatedEntitiesProvider>();
            return ControllersUIManager.GetAccountDescription(oAccountRecord, entitiesProvider).ToList();

        }

        public List<string> GetHives(paRecord oRecord)
        {
            List<string> oHivesList = new List<string>();
            // For example, a session on machine PC1 for user CORP\bob gives "PC1:CORP\bob;"
            // followed by the account SID.
            if ((long)oRecord.EntityType == (long)eEntityInternalType.Session)
            {
                paSessionRecord oSessionRecord = oRecord as paSessionRecord;
                string sHiveName = String.Format("{0}:{1}\\{2};{3}", oSessionRecord.oMachine.NetBios, oSessionRecord.oData.sUserDomain, oSessionRecord.oData.sUserName, oSessionRecord.oData.sAccountSid);
                oHivesList.Add(sHiveName);

            }
            else if ((long)oRecord.EntityType == (long)eEntityInternalType.Account)
            {
                paAccountRecord oAccountRecord = oRecord as paAccountRecord;
                oHivesList.AddRange(GetAccountHives(oAccountRecord));
            }
            return oHivesList;

        }
        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
