/*
 * Collects a "hive" string for each selected session or account record, drops duplicates and shows
 * the set in the RegistryUsers controllers view. OnActionInvokedOnSelectedRecords drives it.
 * GetHives turns each record into zero or more strings: a session gives one string built from its
 * machine and user data, and an account delegates to GetAccountHives. GetAccountHives asks
 * ControllersUIManager.GetAccountDescription for the strings, passing the engine's
 * related-entities provider. The UI steps run in a fixed order: switch the controllers view, clear
 * its default list, add the instances, then switch to the Controllers user view.
 */
using Dashboards.Shared.ControllersDashboard.Registry;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    public class CompareUsersRegistryKeyEventHandler : EngineActionEventHandler
    {
        #region Constructor

        public CompareUsersRegistryKeyEventHandler()
        { }

        #endregion Constructor

        #region Override Methods

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            var hivesArray = new List<string>();
            foreach (paRecord selectedEntity in e.SelectedRecords)
                hivesArray.AddRange(GetHives(selectedEntity));

            // StringDictionary keys are case-insensitive, so two hives differing only in letter
            // case collapse into one entry; each entry uses the hive string as both key and value.
            var stringDictionary = new StringDictionary();
            foreach (var userHive in hivesArray)
            {
                if(!stringDictionary.ContainsKey(userHive))
                    stringDictionary.Add(userHive, userHive);
            }

            UIManager.SwitchControllersView(ControllersViewType.RegistryUsers);

            // Clearing before adding makes the list show only this invocation's hives rather than
            // appending to earlier ones.
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(ControllersViewType.RegistryUsers);
            UIManager.ControllersUiManager.AddInstances(ControllersViewType.RegistryUsers, stringDictionary);
            UIManager.SwitchToView(Client.Enums.eUserView.Controllers, true);
        }

        public override void OnActionDone(paAction oAction)
        { }

        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }

        #endregion Override Methods

        public List<string> GetAccountHives(paAccountRecord oAccountRecord)
        {
            IRelatedEntitiesProvider relatedEntitiesProvider = Engine.GetProvider<IRelatedEntitiesProvider>();
            return Dashboards.Shared.ControllersUIManager.GetAccountDescription(oAccountRecord, relatedEntitiesProvider).ToList();
        }

        public List<string> GetHives(paRecord oRecord)
        {
            var hivesArray = new List<string>();
            // Records that are neither sessions nor accounts fall through both branches and
            // contribute an empty list.
            if (oRecord.EntityType == eEntityType.Session)
            {
                var session = (oRecord as paSessionRecord);
                // Format is NetBIOS name, colon, domain, backslash, user name, semicolon, account
                // SID, e.g. machine M, domain D, user U and SID S give "M:D\U;S".
                var sessionString = (session).oMachine.NetBios + ":" + session.oData.sUserDomain + "\\" + session.oData.sUserName + ";" + session.oData.sAccountSid;
                hivesArray.Add(sessionString);
            }
            else if (oRecord.EntityType == eEntityType.Account)
            {
                var oAccountRecord = oRecord as paAccountRecord;
                hivesArray.AddRange(GetAccountHives(oAccountRecord));
            }
            return hivesArray;
        }
    }
}
