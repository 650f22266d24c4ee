using System;
using System.Diagnostics;

using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    public class StartProcessAsEventHandler : ActionEventHandler
    {
        public StartProcessAsEventHandler() : base()
        {

        }

        /// <summary>
        /// When overridden in a derived class, create the Signature object that describes the action of interest</parameters>
        /// </summary>
        /// <returns>Returns a new instance of <see cref="T:CalnoRix.Instructions.Signature"/> that describes the action of interest.</returns>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // WithCreds lets the dialog collect alternative credentials under "creds".
            SignatureBuilder signatureBuilder = new SignatureBuilder()
                                                    .WithCreds("creds");
            signatureBuilder.In(
                new ActionParameter
                {
                    Name = "cmd",
                    ParameterType = ActionUIParameterType.Text,
                    Description = ""
                }
            );

            return signatureBuilder;
        }


        #region ActionEventHandler Members

        /// <summary>
        /// When overridden in a derived class, create a property bag for the action of interest and pass it to the user input dialog along with its parameters</parameters>
        /// </summary>
        /// <returns></returns>
        public override void WriteInputParam(UserInputEventArgs e)
        {
            e.CopyParam("cmd");
            // With no credentials, runAs false tells the receiver to start the process under its
            // own default account.
            if (e.Credentials != null)
            {
                e.Config.SetProperty("runAs", true);
                e.Config.SetProperty("userName", e.Credentials.UserName);
                e.Config.SetProperty("userDomain", e.Credentials.UserDomain);
                // The password is written in plain text into the config; the bag marks it as a
                // protected property.
                e.Config.SetProperty("password", e.Credentials.GetPlainPassword());
            }
            else
            {
                e.Config.SetProperty("runAs", false);
            }
        }

        /// <summary>
        /// When overridden in a derived class, prepare the default property bag.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // A fresh bag is built so this handler's properties win; the base bag's entries are
            // only added when the name is not already present.
            ActionPropertyBag newActionBag = new ActionPropertyBag();

            //tell the trigger the input parameter
            try
            {
                ActionProperty prop = new ActionProperty("cmd", ActionPropertyType.String, false, @"The process executable name.");
                newActionBag.AddOrEdit(prop);

                prop = new ActionProperty("runAs", ActionPropertyType.String, false, @"If the value is true , alternative cradential is needed.");
                newActionBag.AddOrEdit(prop);

                prop = new ActionProperty("userName", ActionPropertyType.String, false, @"Alternative credential user name.");
                newActionBag.AddOrEdit(prop);

                prop = new ActionProperty("userDomain", ActionPropertyType.String, false, @"Alternative credential user domain.");
                newActionBag.AddOrEdit(prop);

                prop = new ActionProperty("password", ActionPropertyType.String, true, @"Alternative credential user password.");
                newActionBag.AddOrEdit(prop);

                //integrate with default action bag
                Dictionary<string, ActionProperty> defaultBag = base.CreateDefaultActionPropertyBag();
                foreach (ActionProperty p in defaultBag.Values)
                {
                    // Names are compared in lower case, so a base property differing only in case
                    // does not replace the one defined here.
                    if (!newActionBag.ContainsKey(p.Name.ToLower()))
                    {
                        newActionBag.AddOrEdit(p);
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Critical, "Unexpected error occurred during create propety bag for Start Process as./r/nError: " + ex.Message);
            }
            return newActionBag;
        }

        public override bool HasUIComponent
        {
            get { return true; }
        }
        #endregion

    }
}
