/*
 * Adds one computer to the configuration. ProcessRecord copies the bound parameters into an
 * AddComputerRequest and appends it to the AddComputers list of the request that the inherited
 * RunCommand hands to its callback, passing the optional Batch along. WriteSuccessMessage then
 * reports the name and domain.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.User;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Add, "CUComputer")]
    public class AddComputer : ZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Properties

        /// <summary>
        /// Mandatory. The alias lets piped objects that carry an ADComputerName property bind here.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1,
            ValueFromPipelineByPropertyName = true)]
        [Alias("ADComputerName")]
        public string Name { get; set; }

        [Parameter(Mandatory = false, Position = 2,
            ValueFromPipelineByPropertyName = true)]
        [Alias("DomainName")]
        public string Domain { get; set; }

        [Parameter(Mandatory = false, Position = 3,
            ValueFromPipelineByPropertyName = true)]
        public string FolderPath { get; set; }

        [Parameter(Mandatory = false, Position = 4,
            ValueFromPipelineByPropertyName = true)]
        public string DnsName { get; set; }

        [Parameter(Mandatory = false, Position = 5,
            ValueFromPipelineByPropertyName = true)]
        public string SiteId { get; set; }

        [Parameter(Mandatory = false, Position = 6,
            ValueFromPipelineByPropertyName = true)]
        public string Description { get; set; }

        /// <summary>
        /// Optional batch, such as one made by New-CUBatchUpdate, passed unchanged as RunCommand's
        /// first argument.
        /// </summary>
        [Parameter(Mandatory = false, Position = 7,
            ValueFromPipelineByPropertyName = true)]
        public BatchUpdate Batch { get; set; }

        #endregion
        #region Protected Methods

        protected override void ProcessRecord()
        {
            RunCommand(Batch, (r) =>
            {
                // DnsName is sent as FQDN and FolderPath as ParentPath, and optional parameters
                // left unset go out as null. The trailing false and null fill the slots where
                // RemoveComputer passes its confirmation flag and prompt.
                r.AddComputers.Add(new AddComputerRequest()
                {
                    Name = Name,
                    Domain = Domain,
                    FQDN = DnsName,
                    SiteId = SiteId,
                    ParentPath = FolderPath,
                    Description = Description
                });
            }, false, null);
        }

        protected override void WriteSuccessMessage()
        {
            // string.Format renders a null Domain as empty text, which shows as ''.
            WriteObject(string.Format("Computer '{0}'  in Domain '{1}' was added successfully", Name, Domain));
        }
        #endregion
        #endregion
    }
}
