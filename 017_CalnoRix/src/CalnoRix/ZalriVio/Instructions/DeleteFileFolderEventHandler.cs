namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using CalnoRix.General;

    /// <summary>
    /// Delete file folder action handler.
    /// </summary>
    public class DeleteFileFolderEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteFileFolderEventHandler"/> class.
        /// </summary>
        public DeleteFileFolderEventHandler()
        {
        }

        /// <summary>
        /// Called when [action created].
        /// </summary>
        /// <param name="e">The <see cref="CalnoRix.Instructions.ActionCreatedEventArgs"/> instance containing the event data.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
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
                // The delete action takes no destination, only the source path and credentials.
                var sourceProp = new ActionProperty("sourcePath", ActionPropertyType.String, false, "The source path of the file to delete.");
                pb.AddOrEdit(sourceProp);

                var altCredProp = new ActionProperty("useAltCredentials", ActionPropertyType.String, false, "If value is true, alternative credential need to be supplied.");
                pb.AddOrEdit(altCredProp);

                var altUserProp = new ActionProperty("altUser", ActionPropertyType.String, false, "Alternative credential user name.");
                pb.AddOrEdit(altUserProp);

                var altDomainProp = new ActionProperty("altDomain", ActionPropertyType.String, false, "Alternative credential user domain.");
                pb.AddOrEdit(altDomainProp);

                // As with copy and rename, only the password property is created with the third
                // argument set to true.
                var altPassProp = new ActionProperty("altPassword", ActionPropertyType.String, true, "Alternative credential user password.");
                pb.AddOrEdit(altPassProp);

                // For delete, the shared "isForceOverwrite" name means forcing removal of
                // read-only files.
                var isForceOverwrite = new ActionProperty("isForceOverwrite", ActionPropertyType.String, false, "Force delete readonly files.");
                pb.AddOrEdit(isForceOverwrite);

                var bandWidthProp = new ActionProperty("bandwidth", ActionPropertyType.String, false, "The value that the bandwidth should not cross.");
                pb.AddOrEdit(bandWidthProp);
                #endregion

                // Inherited defaults are merged without replacing the delete properties defined
                // above.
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
                    $"Unexpected error occurred during create propety bag for Delete File/Folder./r/nError: {ex.Message}");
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
