/*
 * Relays registry search messages to the registry factory. Messages that arrive before the search
 * finishes are forwarded as results. The finishing message is forwarded as a result only when it
 * also carries a list of results, and is then reported as the end of the search. The default bag
 * adds the search fields on top of the read-request defaults.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using CalnoRix.RegMasterEngine;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistrySearchRequestEventHandler : RegistryReadRequestEventHandler
    {
        public RegistrySearchRequestEventHandler() : base()
        {
        }

        /// <summary>
        /// Create the default fields.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Same pattern as the other handlers: local search properties first, then inherited
            // read-request defaults for names not already present.
            var oProperties = new ActionPropertyBag();

            try
            {
                var providerHash = new ActionProperty("providerhash", ActionPropertyType.SByte, false, "The provider Hash.");
                oProperties.AddOrEdit(providerHash);

                var searchSessionId = new ActionProperty("searchSessionId", ActionPropertyType.SByte, false, "The search session id.");
                oProperties.AddOrEdit(searchSessionId);

                var searchRequest = new ActionProperty("searchRequest", ActionPropertyType.String, false, "The path search request.");
                oProperties.AddOrEdit(searchRequest);

                var rootKey = new ActionProperty("rootKey", ActionPropertyType.SByte, false, "The root key search request.");
                oProperties.AddOrEdit(rootKey);


                var finishedSearch = new ActionProperty("finishedSearch", ActionPropertyType.Boolean, false, "Search finished.");
                oProperties.AddOrEdit(finishedSearch);

                var oneSearchResult = new ActionProperty("oneSearchResult", ActionPropertyType.Boolean, false, "One search result.");
                oProperties.AddOrEdit(oneSearchResult);

                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oProperties.ContainsKey(oProp.Name.ToLower()))
                        oProperties.AddOrEdit(oProp);
                }
            }

            catch (Exception ex)
            {
                // A failure while building the bag is only traced; the partial bag is still
                // returned.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Search registry Controller./r/nError: {ex.Message}");
            }

            return oProperties;
        }

        public override void OnMessageReceived(paAction oMessage)
        {
            try
            {
                ZalriVioRegMasterFactory oRegFactory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;

                if (oRegFactory == null)
                {
                    // If no factory is stored under "regFactory", search messages are dropped.
                    return;
                }

                // Convert.ToBoolean returns false for a missing value, so a message without
                // "finishedSearch" is treated as an intermediate result.
                bool bFinishedSearch = Convert.ToBoolean(oMessage.GetProperty("finishedSearch"));

                if (!bFinishedSearch)
                {
                    oRegFactory.NotifyOnSearcResult(oMessage);
                }
                else
                {
                    // The final message counts as a result only when "oneSearchResult" holds a
                    // List<RegistrySearchResult>. A null value or any other type skips straight to
                    // the finished notice.
                    if (oMessage.GetProperty("oneSearchResult") is List<RegistrySearchResult>)
                        oRegFactory.NotifyOnSearcResult(oMessage);

                    // For the final message the finished notice always comes after any result
                    // notice, so listeners get the last results before the end of the search.
                    oRegFactory.NotifyOnSearcFinished(oMessage);
                }
            }
            catch (Exception oEx)
            {
                // Any exception, including one thrown by the factory callbacks, is rethrown
                // wrapped, with the original kept as the inner exception.
                throw new Exception("An error occurred during recieve Registry event handler message.", oEx);
            }
        }
    }
}
