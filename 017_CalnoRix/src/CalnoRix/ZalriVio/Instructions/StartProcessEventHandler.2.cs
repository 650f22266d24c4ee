using System;
using System.Diagnostics;

using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class StartProcessEventHandler : ActionEventHandler
    {
        public StartProcessEventHandler() : base()
        {
        }

        /// <summary>
        /// When overridden in a derived class, create the Signature object that describes the action of interest</parameters>
        /// </summary>	
        /// <returns>Returns a new instance of <see cref="T:CalnoRix.Instructions.Signature"/> that describes the action of interest.</returns>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder signatureBuilder = new SignatureBuilder();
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

        /// <summary>
        /// When overridden in a derived class, prepare the default property bag.
        /// </summary>
        /// <returns>ActionPropertyBag</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Only "cmd" is defined here; the base bag is merged in after it without overriding
            // it.
            ActionPropertyBag newActionBag = new ActionPropertyBag();

            //tell the trigger the input parameter
            try
            {
                ActionProperty prop = new ActionProperty("cmd", ActionPropertyType.String, false, @"The process executable name.");
                newActionBag.AddOrEdit(prop);

                //integrate with default action bag
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Lower-casing the name means a base property that differs only in case from
                    // one defined here is skipped.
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

    }
}
