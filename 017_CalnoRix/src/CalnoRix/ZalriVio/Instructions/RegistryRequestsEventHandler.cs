/*
 * Defines the property set shared by registry requests and handles the finished action.
 * CreateDefaultActionPropertyBag adds request properties such as opCode, requestId, path, hive and
 * userSid, plus hidden exceptionReason, response and username. It then merges in the
 * ActionEventHandler defaults. RegistryReadRequestEventHandler builds on this bag. OnActionDone
 * passes the completed action to a stored registry factory, if one is available.
 */
using System;
using System.Diagnostics;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using CalnoRix.RegMasterEngine;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryRequestsEventHandler : ActionEventHandler
    {
        public RegistryRequestsEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                // opCode, requestId, path, hive, hiveName and userSid are STRING properties, while
                // messageCode and isMachine are INTERNAL.
                ActionProperty oActionProperty = new ActionProperty("opCode", ActionPropertyType.STRING, false, "Operation code.");

                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("requestId", ActionPropertyType.STRING, false, "Request id.");

                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("messageCode", ActionPropertyType.INTERNAL, false, "message code.");

                oActionPropertyBag.AddOrEdit(oActionProperty);


                oActionProperty = new ActionProperty("path", ActionPropertyType.STRING, false, "The path request.");

                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("isMachine", ActionPropertyType.INTERNAL, false, "Operation entity.");

                oActionPropertyBag.AddOrEdit(oActionProperty);


                oActionProperty = new ActionProperty("hive", ActionPropertyType.STRING, false, "The hive request.");
                oActionPropertyBag.AddOrEdit(oActionProperty);


                oActionProperty = new ActionProperty("hiveName", ActionPropertyType.STRING, false, "The hive name request.");

                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("userSid", ActionPropertyType.STRING, false, "The user sid request.");
                oActionPropertyBag.AddOrEdit(oActionProperty);


                // exceptionReason, response and username use the HIDDEN type, unlike the request
                // inputs above.
                oActionProperty = new ActionProperty("exceptionReason", ActionPropertyType.HIDDEN, false, "The exception reason.");

                oActionPropertyBag.AddOrEdit(oActionProperty);


                oActionProperty = new ActionProperty("response", ActionPropertyType.HIDDEN, false, "The response.");

                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("username", ActionPropertyType.HIDDEN, false, "The current user registry.");

                oActionPropertyBag.AddOrEdit(oActionProperty);


                // ActionEventHandler defaults are merged last and skipped when their lowercased
                // name already exists, so every definition above takes precedence.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // An exception during construction is traced as a warning and the bag is returned
                // as built so far.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for registry request./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }

        public override void OnActionDone(paAction oAction)
        {
            // The factory is looked up by the stored key "regFactory". The "as" cast yields null
            // if it is missing or of another type.
            var factory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;
            // Without a usable factory the action is left as is and nothing else happens.
            if (factory == null)
            {
                return;
            }

            // The completed action is handed to the factory's GetResponse; the returned result is
            // not acted on in this method.
            var isSuccess = factory.GetResponse(oAction);
        }
        /// <summary>
        /// Returns false, so this handler and subclasses that do not override it report no UI
        /// component.
        /// </summary>
        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
