/*
 * Sets a computer's description. Inside the inherited RunCommand it appends an entry to the
 * request's ComputerDescription list that names the computer in table "Computers" and carries the
 * new text, passing the optional Batch.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Set, "CUComputerDescription")]
    public class UpdateComputerDescription : ZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Properties

        /// <summary>
        /// The alias lets piped objects that have an ADComputerName property bind here.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1,
            ValueFromPipelineByPropertyName = true)]
        [Alias("ADComputerName")]
        public string Name { get; set; }

        /// <summary>
        /// Mandatory here, unlike the Description parameter of Add-CUComputer.
        /// </summary>
        [Parameter(Mandatory = true, Position = 2,
            ValueFromPipelineByPropertyName = true)]
        public string Description { get; set; }

        [Parameter(Mandatory = false, Position = 3,
            ValueFromPipelineByPropertyName = true)]
        public BatchUpdate Batch { get; set; }

        #endregion
        #region Protected Methods

        protected override void ProcessRecord()
        {
            RunCommand(Batch, (r) =>
            {
                r.ComputerDescription.Add(new UpdateDescriptionRequest()
                {
                    Object = new ObjectDescriptor()
                    {
                        Table = "Computers",
                        NameOrPath = Name
                    },
                    Description = Description
                });
            }, false, null);
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject("Description for machine '" + Name + "' was updated successfully");
        }
        #endregion
        #endregion
    }
}
