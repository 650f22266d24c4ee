/*
 * Adds a folder to the configuration by putting an add-folder request through RunCommand, either
 * into a batch the caller supplies or into a new batch that runs at once. Parameters bound by
 * position or from pipeline properties fill an AddFolderRequest, and the ExcludeFromMonitor flag
 * is turned into an enum value that is sent as an integer. The success message is written only
 * when the base class runs its own batch, the batch returns items, and none of them failed.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Add, "CUFolder")]
    public class AddFolder : ZalriVioPSCmdlet
    {
        #region Parameters

        [Parameter(
            Mandatory = true,
            Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public string Name { get; set; }

        [Parameter(
            Mandatory = false,
            Position = 2,
            ValueFromPipelineByPropertyName = true)]
        public string ParentPath { get; set; }

        #endregion

        #region Optional parameters

        [Parameter(
            Mandatory = false,
            Position = 3,
            ValueFromPipelineByPropertyName = true)]
        public string Description { get; set; }

        /// <summary>
        /// Holds the enum form of the ExcludeFromMonitor parameter. The parameter has only a
        /// setter, so ProcessRecord reads this field instead. If the parameter is never bound, the
        /// field keeps its default value.
        /// </summary>
        private ExcludeFromMonitor excludeFromMonitor;

        [Parameter(
            Mandatory = false,
            Position = 4,
            ValueFromPipelineByPropertyName = true)]
        public bool ExcludeFromMonitor
        {
            set
            {
                // True maps to Exclude and false maps to None. For example, -ExcludeFromMonitor
                // $true sends the integer value of Exclude as ExcludeOptions.
                if (value)
                {
                    excludeFromMonitor = ZalriVio.PowerShell.Configuration.ExcludeFromMonitor.Exclude;
                }
                else
                {
                    excludeFromMonitor = ZalriVio.PowerShell.Configuration.ExcludeFromMonitor.None;
                }
            }
        }

        [Parameter(
            Mandatory = false,
            Position = 5,
            ValueFromPipelineByPropertyName = true)]
        public BatchUpdate Batch { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            // When Batch is bound, the request is only appended to that batch's AddFolders list
            // and nothing is sent. When it is not bound, a new batch is built and executed with no
            // confirmation prompt.
            RunCommand(
                Batch,
                r =>
                    r.AddFolders.Add(
                        new AddFolderRequest
                        {
                            Name = Name,
                            Description = Description,
                            ExcludeOptions = (int)excludeFromMonitor,
                            ParentPath = ParentPath
                        }));
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject(string.Format("Folder '{0}' was added successfully", Name));
        }
    }
}
