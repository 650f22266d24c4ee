using System;
using System.Linq;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions {
  /// <summary>
  /// Registry export action that sets only the default property bag; the inputs come from the base
  /// signature.
  /// </summary>
  public class ExportRegistryEventHandler : ActionEventHandler {
    public ExportRegistryEventHandler() : base() { }


    public override void OnActionCreated(ActionCreatedEventArgs e) {

    }

    public override ActionPropertyBag CreateDefaultActionPropertyBag() {

      var bag = new ActionPropertyBag();

      try {
        ActionProperty prop = new ActionProperty("regPath", ActionPropertyType.String, false, "The registry path to export.");
        bag.AddOrEdit(prop);
        prop = new ActionProperty("filePath", ActionPropertyType.String, false, "The destination path of the export file.");
        bag.AddOrEdit(prop);

        //Add the missing popertys from the Default bag
        foreach (ActionProperty value in base.CreateDefaultActionPropertyBag().Values) {
          if (!bag.ContainsKey(value.Name.ToLower()))
            bag.AddOrEdit(value);
        }

      } catch (Exception e) {
        sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Export registry./r/nError: " + e.Message);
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
