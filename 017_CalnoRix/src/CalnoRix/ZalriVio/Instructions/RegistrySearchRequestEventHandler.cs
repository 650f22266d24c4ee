/*
 * Forwards registry search progress from incoming messages to the stored "regFactory" factory. The
 * property bag adds search-session, request, root-key and completion properties on top of the
 * read-request defaults. Each message is routed by its finishedSearch flag. An unfinished search
 * delivers a result. A finished one first delivers any attached list of results, then signals
 * completion.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using System.Collections.Generic;
    using CalnoRix.RegMasterEngine;
    using CalnoRix.General;

    public class RegistrySearchRequestEventHandler : RegistryReadRequestEventHandler
    {
        public RegistrySearchRequestEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            try
            {
                var providerHashProp = new ActionProperty("providerhash", ActionPropertyType.Inherit, false, "The provider Hash.");
                propertyBag.AddOrEdit(providerHashProp);

                var searchSessionIdProp = new ActionProperty("searchSessionId", ActionPropertyType.Inherit, false, "The search session id.");
                propertyBag.AddOrEdit(searchSessionIdProp);

                var searchRequestProp = new ActionProperty("searchRequest", ActionPropertyType.String, false, "The path search request.");
                propertyBag.AddOrEdit(searchRequestProp);

                var rootKeyProp = new ActionProperty("rootKey", ActionPropertyType.Inherit, false, "The root key search request.");
                propertyBag.AddOrEdit(rootKeyProp);

                var finishedSearchProp = new ActionProperty("finishedSearch", ActionPropertyType.Bool, false, "Search finished.");
                propertyBag.AddOrEdit(finishedSearchProp);

                var oneSearchResultProp = new ActionProperty("oneSearchResult", ActionPropertyType.Bool, false, "One search result.");
                propertyBag.AddOrEdit(oneSearchResultProp);

                // Base read-request defaults are added only when no property with the lowercase
                // name is already present.
                foreach (var item in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!propertyBag.ContainsKey(item.Name.ToLower()))
                    {
                        propertyBag.AddOrEdit(item);
                    }
                }
            }
            catch (Exception eX)
            {
                // Errors while building the bag are logged as warnings, and the partial bag is
                // still returned.
                General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Search registry Controller.\r\nError: " + eX.Message);
            }
            return propertyBag;
        }

        public override void OnMessageReceived(paAction oMessage)
        {
            try
            {
                // A missing factory makes the message a no-op instead of an error.
                ZalriVioRegMasterFactory factory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;
                if (factory == null)
                {
                    return;
                }
                // A missing finishedSearch converts to false, so such a message is treated as an
                // intermediate result.
                bool valueFromMessage = Convert.ToBoolean(oMessage.GetProperty("finishedSearch"));
                if (!valueFromMessage)
                {
                    factory.NotifyOnSearcResult(oMessage);
                }
                else
                {
                    // A final message may carry one last batch of results. Only a List of
                    // RegistrySearchResult counts as one; any other value skips straight to the
                    // finished notification.
                    var item = oMessage.GetProperty("oneSearchResult") as List<RegistrySearchResult>;
                    if (item != null)
                    {
                        factory.NotifyOnSearcResult(oMessage);
                    }
                    factory.NotifyOnSearcFinished(oMessage);
                }
            }
            catch (Exception eX)
            {
                // Any failure is rethrown wrapped in a general exception, with the original kept
                // as the inner exception.
                throw new Exception("An error occurred during recieve Registry event handler message.", eX);
            }
        }
    }
}
