/*
 * Defines the default properties of a copy file/folder action: thirteen String-typed settings
 * covering source and destination paths, alternative credentials, and overwrite, folder creation,
 * newer-only, subfolder and bandwidth options. Any base handler defaults with other names are
 * added after them. OnActionCreated does nothing and HasUIComponent reports true, so the bag built
 * here is the handler's only contribution.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions;
    using CalnoRix.FileMasterShared;
    using CalnoRix.General;

    /// <summary>
    /// Copy file folder action handler.
    /// </summary>
    public class CopyFileFolderEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyFileFolderEventHandler"/> class.
        /// </summary>
        public CopyFileFolderEventHandler()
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
        /// Creates the default property bag.
        /// </summary>
        /// <returns>A new action default property bag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var pb = new ActionPropertyBag();
            // One try covers both the handler's own properties and the merge with the base
            // defaults, so a failure in either stops adding properties at that point.
            try
            {
                #region copy stuff
                var sourceProp = new ActionProperty("sourcePath", ActionPropertyType.String, false, "The source path of the file to copy.");
                pb.AddOrEdit(sourceProp);

                var destProp = new ActionProperty("destPath", ActionPropertyType.String, false, "The destination path of the file.");
                pb.AddOrEdit(destProp);

                var altCredProp = new ActionProperty("useAltCredentials", ActionPropertyType.String, false, "If value is true, alternative credential need to be supplied.");
                pb.AddOrEdit(altCredProp);

                var altUserProp = new ActionProperty("altUser", ActionPropertyType.String, false, "Alternative credential user name.");
                pb.AddOrEdit(altUserProp);

                var altDomainProp = new ActionProperty("altDomain", ActionPropertyType.String, false, "Alternative credential user domain.");
                pb.AddOrEdit(altDomainProp);

                // altPassword is the only property here created with the third constructor
                // argument set to true; all others pass false.
                var altPassProp = new ActionProperty("altPassword", ActionPropertyType.String, true, "Alternative credential user password.");
                pb.AddOrEdit(altPassProp);

                var isOverwriteProp = new ActionProperty("isOverwrite", ActionPropertyType.String, false, "Overwrite file if already exist.");
                pb.AddOrEdit(isOverwriteProp);

                var isCreateFolderProp = new ActionProperty("isCreateFolder", ActionPropertyType.String, false, "If folder does not exist, create it.");
                pb.AddOrEdit(isCreateFolderProp);

                var isOnlyNewerProp = new ActionProperty("isCopyOnlyNewer", ActionPropertyType.String, false, "If file already exist, copy only if the source is newer than the destination.");
                pb.AddOrEdit(isOnlyNewerProp);

                var isIncludeSubFoldersProp = new ActionProperty("isIncludeSubFolders", ActionPropertyType.String, false, "Description.");
                pb.AddOrEdit(isIncludeSubFoldersProp);

                var isBandwidthLimitationProp = new ActionProperty("isLimitBandwidth", ActionPropertyType.String, false, "If value is true, the bandwidth will be limited according to the user request.");
                pb.AddOrEdit(isBandwidthLimitationProp);

                var isForceOverwrite = new ActionProperty("isForceOverwrite", ActionPropertyType.String, false, "Force overwrite file if already exist.");
                pb.AddOrEdit(isForceOverwrite);

                var bandWidthProp = new ActionProperty("bandwidth", ActionPropertyType.String, false, "The value that the bandwidth should not cross.");
                pb.AddOrEdit(bandWidthProp);
                #endregion

                // Base defaults are merged in after the handler's own properties. A base property
                // is added only when no key equal to its lowercased name exists yet, so on a name
                // clash, such as a base "bandwidth", the definition above is kept. This lookup
                // means the bag is keyed by lowercased property names.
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
                // Any exception is written to the trace as a warning rather than rethrown, so
                // building the bag does not fail here.
                sxTrace.WriteEvent(
                    System.Diagnostics.TraceEventType.Warning,
                    $"Unexpected error occurred during create propety bag for Copy File/Folder./r/nError: {ex.Message}");
            }

            // After a failure this returns whatever was added before it; for example, an exception
            // while merging base defaults still leaves all thirteen own properties in the bag.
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
