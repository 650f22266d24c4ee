/*
 * Turns selected user sessions and accounts into labels and loads them, without duplicates, into
 * the registry-users controllers list. It then shows the Controllers view. GetHives picks the
 * label source by entity type, and GetAccountHives handles accounts through the related-entities
 * provider.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using Dashboards;
    using Dashboards.Shared;
    using Dashboards.Shared.Interfaces;
    using log4net;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    public class CompareUsersRegistryKeyEventHandler : EngineActionEventHandler
    {
        public CompareUsersRegistryKeyEventHandler() : base() { }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            List<string> lstNames = new List<string>();

            // Each record adds zero or more labels, so the collected list can repeat entries
            // across records.
            foreach (paRecord oRecord in e.SelectedRecords)
            {
                lstNames.AddRange(GetHives(oRecord));
            }

            // StringDictionary keys are case-insensitive, so labels that differ only in case
            // collapse to the first one seen, which serves as both key and value.
            StringDictionary oUsers = new StringDictionary();

            foreach (string itm in lstNames)
            {
                if (!oUsers.ContainsKey(itm))
                {
                    oUsers.Add(itm, itm);
                }
            }
            // The view is switched and its default list cleared before adding, so only this
            // selection's labels are inserted.
            UIManager.SwitchControllersView(Dashboards.Shared.Interfaces.ControllersViewType.RegistryUsers);

            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(Dashboards.Shared.Interfaces.ControllersViewType.RegistryUsers);

            UIManager.ControllersUiManager.AddInstances(Dashboards.Shared.Interfaces.ControllersViewType.RegistryUsers, oUsers);

            UIManager.SwitchToView(CalnoRix.ZalriVio.Client.Enums.eUserView.Controllers, true);
        }

        /// <summary>
        /// Gets the related-entities provider from the engine on every call and returns the
        /// account's descriptions as a new list.
        /// </summary>
        public List<string> GetAccountHives( paAccountRecord oAccountRecord)
        {
            IRelatedEntitiesProvider oProvider = Engine.GetProvider<IRelatedEntitiesProvider>();
            return ControllersUIManager.GetAccountDescription(oAccountRecord, oProvider).ToList<string>();
        }

        /// <summary>
        /// Returns an empty list for any entity type other than UserSession or Account, so such
        /// records add nothing.
        /// </summary>
        public List<string> GetHives(paRecord oRecord)
        {
            List<string> lst = new List<string>();

            if (oRecord.EntityType == eINV2Entity.UserSession)
            {
                paSessionRecord oSessionRecord = (paSessionRecord)oRecord;
                string strName = $"{oSessionRecord.oMachine.NetBios}:{oSessionRecord.oData.sUserDomain}\\{oSessionRecord.oData.sUserName};{oSessionRecord.oData.sAccountSid}";
                
                lst.Add(strName);

            }
            else if (oRecord.EntityType == eINV2Entity.Account)
            {
                // An account may yield several labels, one for each description returned.
                paAccountRecord oAccountRecord = (paAccountRecord)oRecord;
                lst.AddRange(GetAccountHives(oAccountRecord));
            }

            return lst;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
