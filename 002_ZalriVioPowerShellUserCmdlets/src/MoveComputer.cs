/*
 * Moves a computer into another folder by putting a move request either into the caller's batch or
 * into a new batch that runs at once. The computer is identified by table, name and an optional
 * id, and the destination is given by folder path. When run on its own, the cmdlet asks for
 * confirmation unless -Force is given. Inside a batch, no prompt is shown.
 */
using System;
using System.Management.Automation;

using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Move, "CUComputer")]
    public class MoveComputer : ZalriVioPSCmdlet
    {
        #region Parameters

        [Parameter(
            Mandatory = true,
            Position = 1,
            ValueFromPipelineByPropertyName = true)]
        [Alias("ADComputerName")]
        public string Name { get; set; }

        [Parameter(
            Mandatory = true,
            Position = 2,
            ValueFromPipelineByPropertyName = true)]
        [Alias("NewFolderPath")]
        public string FolderPath { get; set; }

        #endregion

        #region Optional parameters

        /// <summary>
        /// Backing field for the Force switch. ProcessRecord negates it to decide whether to
        /// prompt.
        /// </summary>
        private bool force;

        /// <summary>
        /// This parameter is not bound from pipeline properties, so -Force has to be given on the
        /// command line.
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 3)]
        public SwitchParameter Force
        {
            get { return force; }
            set { force = value; }
        }

        /// <summary>
        /// Optional id sent alongside the name in the object descriptor. When it is not bound, it
        /// is sent as null.
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 4,
            ValueFromPipelineByPropertyName = true)]
        public string Id { get; set; }

        [Parameter(
            Mandatory = false,
            Position = 5,
            ValueFromPipelineByPropertyName = true)]
        public BatchUpdate Batch { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            RunCommand(
                Batch,
                r =>
                    r.Move.Add(
                        new MoveRequest()
                        {
                            Object = new ObjectDescriptor()
                            {
                                Table = "Computers",
                                NameOrPath = Name,
                                Id = Id
                            },
                            ParentPath = FolderPath
                        }),
                !force,
                "Are you sure you want to move this computer?");
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject(string.Format("Machine '{0}' was moved successfully", Name));
        }
    }
}
