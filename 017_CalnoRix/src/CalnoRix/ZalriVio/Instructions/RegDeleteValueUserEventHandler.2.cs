/*
 * Describes the parameters of a delete-value action on user registry hives, and reports that the
 * action has a UI component. CreateDefaultActionPropertyBag adds five String properties (opCode,
 * keyPath, hiveName, path, valueName). It then appends those from the base ActionEventHandler bag
 * whose lowercased names are not present yet. An exception during building is traced, and the
 * partly filled bag is returned.
 */
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegDeleteValueUserEventHandler : ActionEventHandler
    {
        #region Ctor
        public RegDeleteValueUserEventHandler()
        {

        }
        #endregion

        #region OverrideMethods
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();
            try
            {
                ActionProperty oOpCode = new ActionProperty(ActionProperty.eActionProperty.opCode.ToString(), ActionPropertyType.String, false, "The operation code.");
                oBag.AddOrEdit(oOpCode);

                ActionProperty oKeyPath = new ActionProperty(ActionProperty.eActionProperty.keyPath.ToString(), ActionPropertyType.String, false, "The key path in registry.");
                oBag.AddOrEdit(oKeyPath);

                ActionProperty oHiveName = new ActionProperty(ActionProperty.eActionProperty.hiveName.ToString(), ActionPropertyType.String, false, "The hive name in registry.");
                oBag.AddOrEdit(oHiveName);
                ActionProperty oPath = new ActionProperty(ActionProperty.eActionProperty.path.ToString(), ActionPropertyType.String, false, "The full key path in registry.");
                oBag.AddOrEdit(oPath);

                ActionProperty oValueName = new ActionProperty(ActionProperty.eActionProperty.valueName.ToString(), ActionPropertyType.String, false, "The value name to delete.");
                oBag.AddOrEdit(oValueName);

                // Own properties go in first, so a base entry with the same lowercased name is
                // skipped and these descriptions are kept.
                foreach (ActionProperty oActionProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(oActionProp.Name.ToLower()))
                    {
                        oBag.AddOrEdit(oActionProp);
                    }
                }


            }
            catch (Exception ex)
            {
                // The error is not rethrown, so callers get whatever was added before the failure.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Delete Value./r/nError: " + ex.Message);
            }
            return oBag;
        }

        public override bool HasUIComponent
        {
            get
            {
                // Unlike the registry comparison handlers, this action reports a UI component.
                return true;
            }
        }

        #endregion
    }
}
