namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using CalnoRix.General;

    /// <summary>
    /// Rename file folder action handler.
    /// </summary>
    public class RenameFileFolderEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RenameFileFolderEventHandler"/> class.
        /// </summary>
        public RenameFileFolderEventHandler()
        {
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
                #region copy stuff
                // Renaming uses a source path and a destination path plus the optional alternative
                // credentials.
                var sourceProp = new ActionProperty("sourcePath", ActionPropertyType.String, false, "The source path of the file to rename.");
                pb.AddOrEdit(sourceProp);

                var destProp = new ActionProperty("destPath", ActionPropertyType.String, false, "The destination path of the file.");
                pb.AddOrEdit(destProp);

                var altCredProp = new ActionProperty("useAltCredentials", ActionPropertyType.String, false, "If value is true, alternative credential need to be supplied.");
                pb.AddOrEdit(altCredProp);

                var altUserProp = new ActionProperty("altUser", ActionPropertyType.String, false, "Alternative credential user name.");
                pb.AddOrEdit(altUserProp);

                var altDomainProp = new ActionProperty("altDomain", ActionPropertyType.String, false, "Alternative credential user domain.");
                pb.AddOrEdit(altDomainProp);

                var altPassProp = new ActionProperty("altPassword", ActionPropertyType.String, true, "Alternative credential user password.");
                pb.AddOrEdit(altPassProp);
                #endregion

                // Inherited defaults are added only when their name is not already taken.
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
                // Errors are traced and the partly built bag is returned.
                sxTrace.WriteEvent(
                    System.Diagnostics.TraceEventType.Warning,
                    $"Unexpected error occurred during create propety bag for Rename File/Folder./r/nError: {ex.Message}");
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
