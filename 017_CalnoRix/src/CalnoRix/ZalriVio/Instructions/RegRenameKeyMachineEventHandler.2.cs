using System;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The Rename Key Machine action contains the event to handle the auto creation of this action.
    /// </summary>
    public class RegRenameKeyMachineEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Creates the RegRenameKeyMachineEventHandler action
        /// </summary>
        public RegRenameKeyMachineEventHandler() : base()
        {
        }

        /// <summary>
        /// Creates the default User input param for registry subkey to rename
        /// </summary>
        /// <returns>User Input instance containing the required fields in the order they should be displayed</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The bag is created before the try so a failure while filling it still returns
            // whatever was added so far, never null.
            ActionPropertyBag retVal = new ActionPropertyBag();
            try
            {
                // The five registry properties are added first so they come before the inherited
                // ones in display order.
                ActionProperty act = new ActionProperty("opCode", ActionPropertyType.REG_SZ, false, "The operation code.");
                retVal.AddOrEdit(act);

                act = new ActionProperty("keyPath", ActionPropertyType.REG_SZ, false, "The key path in registry.");
                retVal.AddOrEdit(act);

                act = new ActionProperty("hiveName", ActionPropertyType.REG_SZ, false, "The hive name in registry.");
                retVal.AddOrEdit(act);

                act = new ActionProperty("path", ActionPropertyType.REG_SZ, false, "The full key path in registry.");
                retVal.AddOrEdit(act);

                act = new ActionProperty("newName", ActionPropertyType.REG_SZ, false, "The new name.");
                retVal.AddOrEdit(act);

                // Inherited defaults are merged only when no property of the same name exists, so
                // the five entries above win over any base entry of the same name.
                foreach (var item in base.CreateDefaultActionPropertyBag().Values)
                {
                    // The lookup lowercases the name, so the bag keys are assumed to be stored in
                    // lower case; a mixed-case base name would otherwise be added twice.
                    if (!retVal.ContainsKey(item.Name.ToLower()))
                    {
                        retVal.AddOrEdit(item);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged as a warning and swallowed, so callers get a partial bag
                // instead of an exception.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Rename Key.\r\nError: " + e.Message);
            }
            return retVal;
        }

        #region ActionEventHandler Implementation
        /// <summary>
        /// Gets whether the action event handler has a UI component
        /// </summary>
        public override bool HasUIComponent
        {
            get { return true; }
        }
        #endregion
    }
}
