/*
 * Defines the default properties for a delete-value action: opCode, keyPath, hiveName, path and
 * valueName. It then merges in the ActionEventHandler defaults. Unlike the registry request
 * handlers, it derives from ActionEventHandler directly and reports that it has a UI component.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using System.Diagnostics;
    using CalnoRix.General;

    public class RegDeleteValueUserEventHandler : ActionEventHandler
    {
        public RegDeleteValueUserEventHandler() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty oActionProperty = new ActionProperty("opCode", ActionPropertyType.STRING, false, "The operation code.");

                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("keyPath", ActionPropertyType.STRING, false, "The key path in registry.");

                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("hiveName", ActionPropertyType.STRING, false, "The hive name in registry.");

                oActionPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("path", ActionPropertyType.STRING, false, "The full key path in registry.");

                oActionPropertyBag.AddOrEdit(oActionProperty);


                oActionProperty = new ActionProperty("valueName", ActionPropertyType.STRING, false, "The value name to delete.");

                oActionPropertyBag.AddOrEdit(oActionProperty);

                // Base properties are added only when their lowercased name is not already in the
                // bag, so the five definitions above override same-named base ones.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }

            }
            catch (Exception exc)
            {
                // On any exception a warning is traced and the partly built bag is still returned,
                // possibly missing later properties.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Delete Value./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }

        /// <summary>
        /// Returns true, unlike the registry request handlers in this folder.
        /// </summary>
        public override bool HasUIComponent
        {
            get { return true; }
        }
    }
}
