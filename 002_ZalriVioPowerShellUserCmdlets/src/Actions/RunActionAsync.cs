using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using Microsoft.PowerShell.Commands;

namespace ZalriVio.PowerShell.User.Cmdlets.Actions
{
    /// <summary>
    /// <para type="synopsis">Run the requested action asynchronously on the provided machine/s.</para>
    /// <para type="description">This command will run the desired script action on the relevant machine/s.</para>
    /// <para type="description">You can use the parameters to filter the results.</para>
    /// </summary>
    /// <example>
    ///   <code>Start-CUAction -ActionId 'medd9b2e6f874d219b3c626f96f39132' -Table "computers"-RecordsGuids (Get-CUMachines).Id</code>
    ///   <para>This command will run the Restart Machine Action to all the machines retrieved from Get-CUMachines</para>
    /// </example>
    [Cmdlet(VerbsLifecycle.Start, "CUAction")]
    public class RunActionAsync : RunActionBase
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
        /// Starts the action and returns at once with whatever the service answers, without waiting
        /// for the action to finish on the machines.
        /// </summary>
        protected override void ProcessRecord()
        {
            // The request gets the current UTC time in ticks. A UserInput left empty is sent as an
            // empty JSON object.
            var request = BuildRunActionsDataRequest(UserInput, ActionId, Table, RecordsGuids, Credentials);
            InvokeServiceMethod((IActionsManageService service) =>
            {
                // The parse error is dropped. If the reply cannot be converted, the result of the
                // conversion is written as it is.
                var response = JsonObject.ConvertFromJson(service.ExecuteActionAsync(request), out ErrorRecord error);
                WriteObject(response);
            });
        }

        /// <summary>
        /// Empty because the service response is the only output.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
