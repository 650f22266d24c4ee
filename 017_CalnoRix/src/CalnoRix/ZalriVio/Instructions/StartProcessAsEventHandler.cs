using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions {
  /// <summary>
  /// Start-process action that can run under other credentials, entered through the "creds" input.
  /// </summary>
  public class StartProcessAsEventHandler : ActionEventHandler  {

    public StartProcessAsEventHandler(): base() {
    }

    public override ISignatureBuilder CreateSignatureBuilder() {

      ISignatureBuilder builder = new SignatureBuilder().WithCreds("creds").In(new ActionParameter() { Name = "cmd", ParameterType = ActionUIParameterType.Text, Description = "" });

      return builder;
    }

    public override void WriteInputParam(UserInputEventArgs e) {

      // With no credentials, runAs is stored as false and no user name, domain or password is
      // written.
      e.CopyParam("cmd", null);

      if (e.Credentials != null) {
        e.Config.SetProperty("runAs", true);
        e.Config.SetProperty("userName", e.Credentials.UserName);
        e.Config.SetProperty("userDomain", e.Credentials.UserDomain);
        // The password goes into the config as plain text, taken from the credentials object.
        e.Config.SetProperty("password", e.Credentials.GetPlainPassword());
      } else {
        e.Config.SetProperty("runAs", false);
      }

    }

    public override ActionPropertyBag CreateDefaultActionPropertyBag() {

      ActionPropertyBag bag = new ActionPropertyBag();

      try {

        ActionProperty prop = new ActionProperty("cmd", ActionPropertyType.String, false, "The process executable name.");
        bag.AddOrEdit(prop);

        prop = new ActionProperty("runAs", ActionPropertyType.String, false, "If the value is true , alternative cradential is needed.");
        bag.AddOrEdit(prop);
        prop = new ActionProperty("userName", ActionPropertyType.String, false, "Alternative credential user name.");
        bag.AddOrEdit(prop);
        prop = new ActionProperty("userDomain", ActionPropertyType.String, false, "Alternative credential user domain.");
        bag.AddOrEdit(prop);
        // Unlike the other properties, password is created with the flag set to true.
        prop = new ActionProperty("password", ActionPropertyType.String, true, "Alternative credential user password.");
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
