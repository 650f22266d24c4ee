using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using Microsoft.PowerShell.Commands;

namespace ZalriVio.PowerShell.User.Cmdlets.Actions
{
    /// <summary>
    /// <para type="synopsis">Run the requested action synchronously on the provided machine/s and wait for the result.</para>
    /// <para type="description">This command will run the desired script action on the relevant machine/s, and will wait for action's execution to end before ending the script</para>
    /// <para type="description">You can use the parameters to filter the results.</para>
    /// <para type="description">This command will run the desired script action on the relevant machine/s.</para>
    /// </summary>
    /// <example>
    ///   <code>Invoke-CUAction -ActionId 'medd9b2e6f874d219b3c626f96f39132' -Table "computers"-RecordsGuids (Get-CUMachines).Id</code>
    ///   <para>This command will run the Restart Machine Action to all the machines retrieved from Get-CUMachines</para>
    /// </example>
    [Cmdlet(VerbsLifecycle.Invoke, "CUAction")]
    public class RunActionSync : RunActionBase
    {
        /// <summary>
        /// <para type="description">This value must be a single string and mandatory if provided.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string ActionId { get; set; }

        /// <summary>
        /// <para type="description">This value must be a single string and mandatory if provided.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string Table { get; set; }

        /// <summary>
        /// <para type="description">This value must be a single string and mandatory if provided.</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public string UserInput { get; set; }

        /// <summary>
        /// <para type="description">This value must be a list of Guids that identify the wanted records, and mandatory if provided.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 4, ValueFromPipelineByPropertyName = true)]
        public string[] RecordsGuids { get; set; }

        /// <summary>
        /// <para type="description">This parameter is mandatory when the action is executed on a machine that the user is not authenticated with</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 5, ValueFromPipelineByPropertyName = true)]
        public Credentials Credentials { get; set; }

        /// <summary>
        /// Unlike Start-CUAction, this blocks on .Result until the service finishes running the
        /// action, and only then writes the reply.
        /// </summary>
        protected override void ProcessRecord()
        {
            var request = BuildRunActionsDataRequest(UserInput, ActionId, Table, RecordsGuids, Credentials);
            InvokeServiceMethod((IActionsManageService serv) =>
            {
                // .Result blocks the pipeline thread. If the task fails, the exception comes out
                // wrapped in an AggregateException.
                var response = JsonObject.ConvertFromJson(serv.ExecuteAction(request).Result, out ErrorRecord error);
                WriteObject(response);
            });
        }

        /// <summary>
        /// Empty because the action result is the only output.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
