/*
 * Deletes a folder, identified by its path, by adding a remove descriptor for the Folders table to
 * a batch. When run alone, it builds and executes its own batch after a confirmation prompt, which
 * -Force suppresses. With -Batch it only appends the descriptor, and it neither prompts nor sends
 * anything.
 */
using System.Management.Automation;

using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Remove, "CUFolder")]
    public class RemoveFolder : ZalriVioPSCmdlet
    {
        #region Parameters

        [Parameter(
            Mandatory = true,
            Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public string FolderPath { get; set; }

        #endregion

        #region Optional parameters

        /// <summary>
        /// Backing field for -Force. When it is true there is no prompt, because RunCommand
        /// receives its negation.
        /// </summary>
        private bool force;

        [Parameter(
            Mandatory = false,
            Position = 2)]
        public SwitchParameter Force
        {
            get { return force; }
            set { force = value; }
        }

        [Parameter(
            Mandatory = false,
            Position = 3,
            ValueFromPipelineByPropertyName = true)]
        public BatchUpdate Batch { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            RunCommand(
                Batch,
                r =>
                    r.Remove.Add(
                        new ObjectDescriptor()
                        {
                            Table = "Folders",
                            NameOrPath = FolderPath
                        }),
                !force,
                "Are you sure you want to remove this folder?");
        }

        protected override void WriteSuccessMessage()
        {
            // Written only when the executed batch returns items and none of them failed.
            WriteObject(string.Format("Folder '{0}' was deleted successfully", FolderPath));
        }
    }
}
