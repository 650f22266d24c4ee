using System;
using System.Linq;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions {
  /// <summary>
  /// Registry key creation under the user hive; its property set matches the machine variant.
  /// </summary>
  public class RegCreateKeyUserEventHandler : ActionEventHandler {
    public RegCreateKeyUserEventHandler() : base() { }

    public override void OnActionCreated(ActionCreatedEventArgs e) {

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
        prop = new ActionProperty("newName", ActionPropertyType.String, false, "The new name.");
        bag.AddOrEdit(prop);

        //Add the missing popertys from the Default bag
        foreach (ActionProperty value in base.CreateDefaultActionPropertyBag().Values) {
          if (!bag.ContainsKey(value.Name.ToLower()))
            bag.AddOrEdit(value);
        }

      } catch (Exception e) {
        sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Create Key./r/nError: " + e.Message);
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
