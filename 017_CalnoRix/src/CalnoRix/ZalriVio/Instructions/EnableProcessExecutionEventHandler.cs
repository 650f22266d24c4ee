using System;
using System.Linq;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions {
  /// <summary>
  /// Unblocks one named program, or all blocked programs when enableAll is set.
  /// </summary>
  public class EnableProcessExecutionEventHandler : ActionEventHandler {

    public EnableProcessExecutionEventHandler():base() {
    }

    public override void OnActionCreated(ActionCreatedEventArgs e) {

    }

    public override ISignatureBuilder CreateSignatureBuilder() {

      ISignatureBuilder builder = new SignatureBuilder().In(new ActionParameter(){Name = "processname", ParameterType = ActionUIParameterType.Text, Description = ""}).
                                                         In(new ActionParameter() {Name = "enableAll", ParameterType = ActionUIParameterType.Choice, Description = "" });

      return builder;
    }

    public override void WriteInputParam(UserInputEventArgs e) {

      e.CopyParam("processname", null);
      // The enableAll input is stored under the property name isallprocess and defaults to false
      // when not given.
      e.CopyParam("enableAll", "isallprocess", false);
    }

    public override ActionPropertyBag CreateDefaultActionPropertyBag() {

      var bag = new ActionPropertyBag();

      try {

        var prop = new ActionProperty("processname", ActionPropertyType.String, false, "The name of the process.");
        bag.AddOrEdit(prop);

        // The name must stay isallprocess to match the key written in WriteInputParam.
        prop = new ActionProperty("isallprocess", ActionPropertyType.String, false, "If value is true, all blocked processes will be enabled.");
        bag.AddOrEdit(prop);

        //Add the missing popertys from the Default bag
        foreach (ActionProperty value in base.CreateDefaultActionPropertyBag().Values) {
          if (!bag.ContainsKey(value.Name.ToLower()))
            bag.AddOrEdit(value);
        }

      }
      catch (Exception e) {
        sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Enable Process./r/nError: " + e.Message);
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
