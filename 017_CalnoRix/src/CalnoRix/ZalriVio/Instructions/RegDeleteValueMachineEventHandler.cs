using System;
using System.Linq;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions {
  /// <summary>
  /// Registry value deletion under the machine hive; valueName names the value to delete.
  /// </summary>
  public class RegDeleteValueMachineEventHandler : ActionEventHandler {
    public RegDeleteValueMachineEventHandler() : base() {

    }

    public override ActionPropertyBag CreateDefaultActionPropertyBag() {

      ActionPropertyBag bag = new ActionPropertyBag();

      try {

        ActionProperty prop = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
        bag.AddOrEdit(prop);
        prop = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
        bag.AddOrEdit(prop);
        prop = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
        bag.AddOrEdit(prop);
        prop = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
        bag.AddOrEdit(prop);
        prop = new ActionProperty("valueName", ActionPropertyType.String, false, "The value name to delete.");
        bag.AddOrEdit(prop);

        //Add the missing popertys from the Default bag
        foreach (ActionProperty value in base.CreateDefaultActionPropertyBag().Values) {
          if (!bag.ContainsKey(value.Name.ToLower()))
            bag.AddOrEdit(value);
        }
      }
      catch (Exception e) {
        sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Delete Value./r/nError: " + e.Message);
      }

      return bag;
    }

    public override bool HasUIComponent {
      get {
        return true;
      }
    }
  }
}
