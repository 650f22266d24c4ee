using System;
using System.Linq;
using System.Management;
using System.Text;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions {
  /// <summary>
  /// Imports a .reg file whose content comes in as base64 text and is stored decoded, under a
  /// generated file name.
  /// </summary>
  public class ImportRegistryEventHandler : ActionEventHandler {
    private const string ImportRegistryParamName = "regFileContent";
    private const string ImportRegistryParamContent = "fileString";
    private const string ImportRegistryParamFileName = "filePath";
    private const string ImportRegistryFileExtension = "reg";


    public ImportRegistryEventHandler() : base() { }


    public override void OnActionCreated(ActionCreatedEventArgs e) { }

    public override ISignatureBuilder CreateSignatureBuilder() {

      ISignatureBuilder builder = new SignatureBuilder().In(new ActionParameter(){Name = ImportRegistryParamName, ParameterType = ActionUIParameterType.File, Description = "The content of the .reg file to import"});

      return builder;
    }

    public override void WriteInputParam(UserInputEventArgs e) {
      // With no file input, nothing is written to the property bag.
      if (e.Parameters.TryGetValue(ImportRegistryParamName, out object filePath)) {
        e.Config.PropertyBag.TrySetValue(ImportRegistryParamContent, base64StringToString(filePath));
        // Each import gets a fresh GUID file name with the .reg extension, so names do not
        // collide, for example "3f2b...-....reg".
        e.Config.PropertyBag.TrySetValue(ImportRegistryParamFileName, Guid.NewGuid().ToString() + "." + ImportRegistryFileExtension);
      }
    }

    /// <summary>
    /// Decodes the base64 text as UTF-16 little-endian. Bad base64, or a null value, raises
    /// ArgumentException("Invalid reg file").
    /// </summary>
    private string base64StringToString(object value) {
      try {
        byte[] regContent = Convert.FromBase64String(value.ToString());
        return System.Text.Encoding.Unicode.GetString(regContent);
      }
      catch {
        throw new ArgumentException("Invalid reg file");
      }
    }

    public override ActionPropertyBag CreateDefaultActionPropertyBag() {

      ActionPropertyBag bag = new ActionPropertyBag();

      try {

        // filePathText is defined here, but WriteInputParam never fills it.
        ActionProperty prop = new ActionProperty("filePathText", ActionPropertyType.String, false, "The full file path.");
        bag.AddOrEdit(prop);
        prop = new ActionProperty(ImportRegistryParamFileName, ActionPropertyType.String, false, "The file name.");
        bag.AddOrEdit(prop);
        prop = new ActionProperty(ImportRegistryParamContent, ActionPropertyType.String, false, "The file content(string).");
        bag.AddOrEdit(prop);

        //Add the missing popertys from the Default bag
        foreach (ActionProperty value in base.CreateDefaultActionPropertyBag().Values) {
          if (!bag.ContainsKey(value.Name.ToLower()))
            bag.AddOrEdit(value);
        }

      } catch (Exception e) {
        sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Import registry./r/nError: " + e.Message);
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
