namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CalnoRix.General;

    /// <summary>
    /// Refresh machine policy action handler.
    /// </summary>
    public class RefreshMachinePolicyEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshMachinePolicyEventHandler"/> class.
        /// </summary>
        public RefreshMachinePolicyEventHandler()
        {
        }
        /// <summary>
        /// Called when [action created].
        /// </summary>
        /// <param name="e">The <see cref="ActionCreatedEventArgs" /> instance containing the event data.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        /// <summary>
        /// Creates the builder.
        /// </summary>
        /// <returns>The signature builder.</returns>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            var builder = new SignatureBuilder()
                .In(new ActionParameter { Name = "force", ParameterType = ActionUIParameterType.Boolean, Description = "" })
                .In(new ActionParameter { Name = "boot", ParameterType = ActionUIParameterType.Boolean, Description = "" })
                .In(new ActionParameter { Name = "wait", ParameterType = ActionUIParameterType.Number, Description = "Time in seconds.", Validator = new NumberValidator { Low = 0 } });
            return builder;
        }

        /// <summary>
        /// Writes the input parameter.
        /// </summary>
        /// <param name="e">The <see cref="UserInputEventArgs"/> instance containing the event data.</param>
        public override void WriteInputParam(UserInputEventArgs e)
        {
            // gpupdate arguments are built in a fixed order, with the target first.
            var args = new List<string>();
            // target must: must be first
            args.Add("/target:computer");

            // force
            bool isForce = Convert.ToBoolean(e.Parameters.GetValueOrDefault("force", false));
            if (isForce)
            {
                args.Add("/force");
            }

            // boot
            bool isBoot = Convert.ToBoolean(e.Parameters.GetValueOrDefault("boot", false));
            if (isBoot)
            {
                args.Add("/boot");
            }

            // wait
            int wait = Convert.ToInt32(e.Parameters.GetValueOrDefault("wait", -1));
            if (wait > 0)
            {
                args.Add($"/wait:{wait}"); // set wait time
            }
            
            // Example: force on, boot off and wait 60 give "/target:computer /force /wait:60".
            e.Config.SetProperty("args", string.Join(" ", args));
        }

        /// <summary>
        /// Creates the default property bag.
        /// </summary>
        /// <returns>A new action default property bag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var pb = new ActionPropertyBag();
            try
            {
                var argsProp = new ActionProperty("args", ActionPropertyType.String, false, "The arguments for gpupdate.");
                pb.AddOrEdit(argsProp);
                // The default value is set after the property is added to the bag, so it relies on
                // the bag holding the same instance.
                argsProp.SetValue($"/force /wait:60 /target:computer");

                foreach (var p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pb.ContainsKey(p.Name.ToLower()))
                    {
                        pb.AddOrEdit(p);
                    }
                }
            }
            catch (Exception ex)
            {
                // The trace message names Copy File/Folder even though it comes from this handler.
                sxTrace.WriteEvent(
                    System.Diagnostics.TraceEventType.Warning,
                    $"Unexpected error occurred during create propety bag for Copy File/Folder./r/nError: {ex.Message}");
            }

            return pb;
        }
        /// <summary>
        /// Gets a value indicating whether this instance has UI component.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has UI component; otherwise, <c>false</c>.
        /// </value>
        public override bool HasUIComponent => true;
    }
}
