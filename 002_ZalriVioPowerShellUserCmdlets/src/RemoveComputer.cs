/*
 * Removes a computer by appending a descriptor for it, in table "Computers", to the request's
 * Remove list inside the inherited RunCommand, passing the optional Batch. Unlike AddComputer, it
 * passes !Force and a question as RunCommand's last two arguments.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Remove, "CUComputer")]
    public class RemoveComputer : ZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Properties

        [Parameter(Mandatory = true, Position = 1,
            ValueFromPipelineByPropertyName = true)]
        [Alias("ADComputerName")]
        public string Name { get; set; }

        /// <summary>
        /// Backed by the private force field declared at the end of the class.
        /// </summary>
        [Parameter(Mandatory = false, Position = 2)]
        public SwitchParameter Force
        {
            get { return force; }
            set { force = value; }
        }

        [Parameter(Mandatory = false, Position = 3,
            ValueFromPipelineByPropertyName = true)]
        public BatchUpdate Batch { get; set; }

        #endregion
        #region Protected Methods

        protected override void ProcessRecord()
        {
            RunCommand(Batch,
                (r) =>
                {
                    r.Remove.Add(new ObjectDescriptor()
                    {
                        Table = "Computers",
                        NameOrPath = Name
                    });
                },!force,"Are you sure you want to remove this machine?");
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject(string.Format("Machine '{0}' was deleted successfully", Name));
        }
        #endregion
        #endregion

        private bool force;
    }
}
