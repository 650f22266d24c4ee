/*
 * Runs the go-to-insights instruction on the console side. For each selected record's property
 * bag, it collects the properties named by that entity type's configuration, plus EntityType and
 * RecordIdentifier. It sends these, the session's organization and user ids, the selected view
 * type and an optional SSO token to the instructions service, which builds a URL. A returned URL
 * is opened through LinksManager, and a null URL marks the action Aborted. The instruction's Tag
 * must hold configurations keyed by entity type, and the action must be a multi-record action.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Services;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Instructions
{
    public partial class GoToInsightsActionHandler : ConsoleSideActionHandler
    {
        public override void Run(paAction oAction)
        {
            Instruction instruction = InstructionFactory.CreateFactory().GetInstruction(oAction.InstructionId);
            paMultipleRecordsAction multiAction = oAction as paMultipleRecordsAction;
            // Both as-casts give null if the types differ, and the loop below relies on both being
            // set.
            Dictionary<long, InstructionEntityConfiguration> entityConfigDic = instruction.Tag as Dictionary<long, InstructionEntityConfiguration>;
            List<List<ActionProperty>> actionPropertyLists = new List<List<ActionProperty>>();
            foreach (KeyValuePair<string, ActionPropertyBag> actionParamBags in multiAction.PropertyBags)
            {
                // EntityType is unboxed straight to long, so the bag must store it as a long and
                // not as another numeric type.
                var type = (long)actionParamBags.Value.GetPropertyValue("EntityType");
                var actions = new List<ActionProperty>();
                // A bag whose entity type has no configuration still adds a list, holding only the
                // two properties added below, so there is exactly one list for each bag.
                if (entityConfigDic.ContainsKey(type))
                {
                    var entityConfig = entityConfigDic[type];
                    actions = ProcessEntity(actionParamBags.Value, entityConfig);
                }

                // Adding also propeties that aren't defined in the INSTable, but essential for the instruction execution
                AddActionProperty(actionParamBags.Value, actions, "EntityType");
                AddActionProperty(actionParamBags.Value, actions, "RecordIdentifier");
                // Lists are appended in the order PropertyBags enumerates, which is the order the
                // request carries them in.
                actionPropertyLists.Add(actions);
            }

            var uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as IUIManager;
            IInstructionsService instructionsService = InstructionFactory.CreateFactory().InstructionsService as IInstructionsService;

            // SSO validation
            var organizationManager = ServiceDirector.GetService<IOrganizationManager>();            

            // Yields an empty string when no token is wanted; the request is still built and sent.
            string sso = GetSSOToken(organizationManager);

            var request = new BuildUrlRequest
            {
                InstructionId = new Guid(oAction.InstructionId),
                Properties = actionPropertyLists,
                SSOToken = sso,
                OrgId = ZalriVioSession.Current.OrganizationContext.Organization.OrganizationId.ToString(),
                UserId = ZalriVioSession.Current.AccountContext.Account.UserId.ToString(),
                ViewType = uiManager.ViewOfSelectedRecord
            };
            var response = instructionsService.BuildUrlForInstruction(request);

            // With no URL nothing is opened, and the result is set to Aborted and not left as
            // success.
            if (response.Url != null)
            {
                LinksManager.OpenLink(response.Url);
            }
            else
            {
                oAction.eResult = eActionResult.Aborted;
            }

        }

        /// <summary>
        /// For each configured property, the lookup key is GeneralPropertyName when it is set.
        /// Otherwise the key is the eEntityType member name joined directly to PropertyName, so
        /// member A with property B is looked up as "AB" and then lowercased.
        /// </summary>
        private static List<ActionProperty> ProcessEntity(ActionPropertyBag actionParamBags, InstructionEntityConfiguration config)
        {
            List<ActionProperty> actions = new List<ActionProperty>();
            foreach (InstructionProperty property in config.Properties)
            {
                var key = property.GeneralPropertyName ?? ((eEntityType)property.EntityType).ToString() + property.PropertyName;
                AddActionProperty(actionParamBags, actions, key);
            }
            return actions;
        }

        /// <summary>
        /// The key is lowercased before lookup, so bag keys must be lowercase to match. Keys that
        /// are absent are skipped and never added as null.
        /// </summary>
        private static void AddActionProperty(ActionPropertyBag bag, List<ActionProperty> actions, string key)
        {
            ActionProperty actionProperty = null;
            bag.TryGetValue(key.ToLower(), out actionProperty);
            if (actionProperty != null)
            {
                actions.Add(actionProperty);
            }
        }

        /// <summary>
        /// In private cloud a token is always requested. When logged in online, a token is
        /// requested only if the organization enables single sign-on. Any other login mode returns
        /// an empty string. The token text is whatever LoginTokenResponse extracts from the
        /// CreateInsightsLoginToken result.
        /// </summary>
        private string GetSSOToken(IOrganizationManager organizationManager)
        {
            bool generateSSO = false;
            if (ZalriVioSession.Current.IsPrivateCloud)
            {
                generateSSO = true;
            }
            else if (ZalriVioSession.Current.LoginMode == UserManagement.DataContracts.OnlineStatus.Online)
            {
                if (organizationManager.HRPermissions.EnableSingleSignOn)
                {
                    generateSSO = true;
                }
                else
                {
                    return string.Empty;
                }
            }

            if (generateSSO)
            {
                OperationResponse response = organizationManager.CreateInsightsLoginToken();
                return LoginTokenResponse(response);
            }

            return string.Empty;
        }
    }
}
