using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions {
  /// <summary>
  /// Blocks a program by name, with a message shown when the user tries to start it.
  /// </summary>
  public class DisableProcessExecutionEventHandler : ActionEventHandler {

    public DisableProcessExecutionEventHandler():base() {
    }

    public override void OnActionCreated(ActionCreatedEventArgs e) {

    }

    public override ISignatureBuilder CreateSignatureBuilder() {

      ISignatureBuilder builder = new SignatureBuilder().In(new ActionParameter("processName")).
                                                         In(new ActionParameter("message") { Validator = new TextValidator() { ValidationRegex = @"^.{1,180}$" } });

      return builder;
    }

    public override ActionPropertyBag CreateDefaultActionPropertyBag() {

      ActionPropertyBag bag = new ActionPropertyBag();

      try {

        ActionProperty prop = new ActionProperty("processName", ActionPropertyType.String, false, "The name of the process.");
        bag.AddOrEdit(prop);

        prop = new ActionProperty("message", ActionPropertyType.String, false, "The message to show the user when he tries to start the blocked process.");
        bag.AddOrEdit(prop);

        //Add the missing popertys from the Default bag
        foreach (ActionProperty value in base.CreateDefaultActionPropertyBag().Values) {
          if (!bag.ContainsKey(value.Name.ToLower()))
            bag.AddOrEdit(value);
        }

      }
      catch (Exception e) {
        sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Disable Process./r/nError: " + e.Message);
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
