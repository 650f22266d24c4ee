/*
 * Defines the base handler for registry request actions. Its default property bag holds the
 * request fields (operation, ids, path, hive and user details, response lists) and then adds the
 * inherited defaults beneath them. When an action completes, the handler looks up the registry
 * factory stored under "regFactory" in the shared instruction factory and passes the finished
 * action to it to collect the response. The derived handlers in this document build on both steps:
 * their bags merge this one in, and the retrieve handler calls this completion step through its
 * base chain.
 */
using System;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using CalnoRix.RegMasterEngine;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represent a Registry Event Handler controller.
    /// </summary>
    public class RegistryRequestsEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryRequestsEventHandler"/> class.
        /// </summary>
        public RegistryRequestsEventHandler()
        {
        }

        /// <summary>
        /// Create the default fields.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The bag is created before the try block, so a failure part-way through still returns
            // the properties added up to that point.
            var oProperties = new ActionPropertyBag();

            try
            {
                var opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "Operation code.");
                oProperties.AddOrEdit(opCode);

                var requestId = new ActionProperty("requestId", ActionPropertyType.String, false, "Request id.");
                oProperties.AddOrEdit(requestId);

                var messageCode = new ActionProperty("messageCode", ActionPropertyType.SByte, false, "message code.");
                oProperties.AddOrEdit(messageCode);

                var registryPath = new ActionProperty("path", ActionPropertyType.String, false, "The path request.");
                oProperties.AddOrEdit(registryPath);

                var isMachine = new ActionProperty("isMachine", ActionPropertyType.SByte, false, "Operation entity.");
                oProperties.AddOrEdit(isMachine);

                var hive = new ActionProperty("hive", ActionPropertyType.String, false, "The hive request.");
                oProperties.AddOrEdit(hive);

                var hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name request.");
                oProperties.AddOrEdit(hiveName);

                var userSid = new ActionProperty("userSid", ActionPropertyType.String, false, "The user sid request.");
                oProperties.AddOrEdit(userSid);

                var exceptionReason = new ActionProperty("exceptionReason", ActionPropertyType.TaggedValueList, false, "The exception reason.");
                oProperties.AddOrEdit(exceptionReason);

                var response = new ActionProperty("response", ActionPropertyType.TaggedValueList, false, "The response.");
                oProperties.AddOrEdit(response);

                var username = new ActionProperty("username", ActionPropertyType.TaggedValueList, false, "The current user registry.");
                oProperties.AddOrEdit(username);

                // Inherited defaults are merged after the local ones. A base property is added
                // only when the bag has no key matching its lowercased name, so a property defined
                // here wins over a base property of the same name.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oProperties.ContainsKey(oProp.Name.ToLower()))
                        oProperties.AddOrEdit(oProp);
                }
            }

            catch (Exception ex)
            {
                // An exception here is only traced as a warning and is not rethrown; the caller
                // gets the partly filled bag.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, $"Unexpected error occurred during create propety bag for registry request./r/nError: {ex.Message}");
            }

            return oProperties;
        }

        /// <summary>
        /// Raises the ActionDone event.
        /// </summary>
        /// <param name="oAction">The action that generated the event.</param>
        public override void OnActionDone(paAction oAction)
        {
            // The factory is fetched from the shared instruction factory on every completion. If
            // nothing is stored under "regFactory", or the stored object is not a
            // ZalriVioRegMasterFactory, the `as` cast yields null.
            ZalriVioRegMasterFactory oRegFactory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;

            if(oRegFactory == null)
            {
                // Without a factory the completed action is dropped and no response is requested.
                return;
            }

            // The whole completed action is handed over, so the factory reads whatever result
            // properties the action carries.
            oRegFactory.GetResponse(oAction);
        }

        /// <summary>
        /// Gets a value indicating whether this class can be used to create a ui based the configuration properties.
        /// </summary>
        public override bool HasUIComponent
        {
            get
            {
                // Returning false tells callers that no configuration UI is built for this
                // handler.
                return false;
            }
        }
    }
}
