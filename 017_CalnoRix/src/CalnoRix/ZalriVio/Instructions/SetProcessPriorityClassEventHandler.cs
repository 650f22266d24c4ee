using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions {
  /// <summary>
  /// Defines the change-priority action: a single choice input for the new class, plus the target
  /// pid taken from the record the action was created from.
  /// </summary>
  public class SetProcessPriorityClassEventHandler : ActionEventHandler {
    private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger("Instructions.SetProcessPriorityClass");

    public SetProcessPriorityClassEventHandler() {

    }
    public override ISignatureBuilder CreateSignatureBuilder() {
      ISignatureBuilder builder = new SignatureBuilder();
      var prm = new ActionParameter {
        Name = "priorityclass",
        ParameterType = ActionUIParameterType.Choice,
        Validator = new ListValidator("AboveNormal", "BelowNormal", "High", "Idle", "Normal", "RealTime"),
        DefaultValue = e_ProcessPriorityClass.Normal.ToString(),
        Description = ""
      };

      return builder.In(prm);
    }

    public override void WriteInputParam(UserInputEventArgs e) {

      // A missing input falls back to Normal; a value that is not an enum name raises
      // ArgumentException and no priority is written to the config.
      if (!Enum.TryParse<e_ProcessPriorityClass>(Convert.ToString(e.Parameters.GetValueOrDefault("priorityclass", e_ProcessPriorityClass.Normal.ToString())), out e_ProcessPriorityClass handlingpriority)) {
        throw new ArgumentException("Invalid parameter for priority class");
      }

      // The property is stored as the enum's numeric value, not as the chosen text.
      e.Config.SetProperty("priorityclass", Convert.ToUInt32(handlingpriority));
    }

    public override ActionPropertyBag CreateDefaultActionPropertyBag() {

      ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();

      try {

        ActionProperty prop = new ActionProperty("pid", ActionPropertyType.UInt64, false, "The process id to kill.");
        bag.AddOrEdit(prop);

        prop = new ActionProperty("priorityclass", ActionPropertyType.String, false, "The new process piority class.");
        bag.AddOrEdit(prop);

        prop = new ActionProperty("oldpriorityclass", ActionPropertyType.UInt64, false, "The old process piority class.");
        bag.AddOrEdit(prop);

      }
      catch (Exception exp) {
        _logger.Error(string.Format("Unexpected error occurred during prepare default bag for kill process worker.\r\nError: {0}", exp.Message));
      }

      return bag;
    }

    /// <summary>
    /// Only the first selected record is read. If it is not a process record the action is
    /// cancelled, and the loop always stops after one pass.
    /// </summary>
    public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e) {

      var enumerator = e.SelectedRecords.GetEnumerator();

      try {
        while (enumerator.MoveNext()) {
          var prec = enumerator.Current as CalnoRix.ZalriVio.Client.Records.paProcessRecord;
          if (prec == null) {
            e.Cancel = true;
            return;
          }

          if (e.PropertyBag.TryGetValue("priorityclass", out ActionProperty property)) {
            // Prefills priorityclass with the selected process's current priority, stored as an
            // int.
            var processPriority = prec.oData.GetPropertyValue<e_ProcessPriorityClass>("ePriority");
            property.SetValue(Convert.ToInt32(processPriority));
          }

          break;
        }
      }
      finally {
        (enumerator as IDisposable)?.Dispose();
      }
    }

    public override void OnActionCreated(ActionCreatedEventArgs e) {

      var prec = e.Record as CalnoRix.ZalriVio.Client.Records.paProcessRecord;
      if (prec == null) return;

      // Takes the target pid from the record; if the record is not a process record, pid stays
      // unset.
      e.Action.SetProperty("pid", prec.oData.iPID);

    }

    public override bool HasUIComponent {
      get {
        return true;
      }
    }


  }
}
