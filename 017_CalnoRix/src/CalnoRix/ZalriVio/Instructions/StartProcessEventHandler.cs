using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions {
  /// <summary>
  /// Start-process action with a single command input and no credentials.
  /// </summary>
  public class StartProcessEventHandler : ActionEventHandler {

    public StartProcessEventHandler() : base() { 
    }

    public override ISignatureBuilder CreateSignatureBuilder() {

      ISignatureBuilder builder = new SignatureBuilder().In(new ActionParameter() { Name = "cmd", ParameterType = ActionUIParameterType.Text, Description = "" });

      return builder;
    }

    public override ActionPropertyBag CreateDefaultActionPropertyBag() {

      ActionPropertyBag bag = new ActionPropertyBag();

      try {

        ActionProperty prop = new ActionProperty("cmd", ActionPropertyType.String, false, "The process executable name.");
        bag.AddOrEdit(prop);

        //Add the missing popertys from the Default bag
        foreach (ActionProperty value in base.CreateDefaultActionPropertyBag().Values) {
          if (!bag.ContainsKey(value.Name.ToLower()))
            bag.AddOrEdit(value);
        }

      }
      catch (Exception e) {
        sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Start Process as./r/nError: " + e.Message);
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
