using System;
using System.Management.Automation;
using Microsoft.PowerShell.Commands;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Cmdlets.Actions
{
    /// <summary>
    /// <para type="synopsis"> Get-CUAvailableActions cmdlet returns a list of actions. without any value, it will return all actions available to the user. with a value, it will return all actions that match the value. </para>
    /// <para type="description"> This cmdlet will return a list of actions that are available to the user. </para>
    /// <para type="description"> You can use the parameters to filter the results. </para>
    /// </summary>
    /// <example>
    ///   <code>Get-CUAvailableActions</code>
    ///   <para>This command will return all actions available to the user. Will return ID | Display name | table | Is Sba.</para>
    /// </example>
    [Cmdlet(VerbsCommon.Get, "CUAvailableActions")]
    public class GetAvailableActions : ZalriVioPSCmdlet
    {
        /// <summary>
        /// <para type="description"> This value must be a single string if provided.</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Table { get; set; }


        /// <summary>
        /// <para type="description"> Category required to filter by is the value that the Actions cat has in the name sections</para>
        /// <para type="description"> the category value should be a single string, for example "powershell"</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string Category { get; set; }


        /// <summary>
        /// <para type="description"> DisplayName the display name that displayed in the console</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public string DisplayName { get; set; }


        /// <summary>
        /// <para type="description"> ID is the action ID in the console </para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public string ActionId { get; set; }


        /// <summary>
        /// <para type="description"> isSba is a boolean that indicates if the action is SBA(Full)</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 5, ValueFromPipelineByPropertyName = true)]
        public bool? IsSba { get; set; }

        /// <summary>
        /// Builds one filtered listing request for each pipeline record. A parameter left unset
        /// goes out as null, which leaves that field out of the filter, so with no parameters the
        /// request asks for every action.
        /// </summary>
        protected override void ProcessRecord()
        {
            // The value in DisplayName is sent in the request's Action field. IsSba stays
            // nullable, so leaving it unset is different from passing $false.
            var request = new ListActionsDataRequest
            {
                Table = Table,
                Category = Category,
                Action = DisplayName,
                Id = ActionId,
                IsSba = IsSba ?? null
            };

            InvokeServiceMethod((IActionsManageService service) =>
            {
                // Only a JSON array reply is written out. Any other shape, or a parse failure
                // reported through error, writes nothing, and error is never surfaced.
                if (JsonObject.ConvertFromJson(service.GetAvailableActions(request), out ErrorRecord error) is object[] results)
                {
                    // Each element is written on its own so the pipeline receives single actions
                    // rather than one array.
                    foreach (var result in results)
                    {
                        WriteObject(result);
                    }
                }
            });
        }

        /// <summary>
        /// Left empty on purpose so that the listing is the only output.
        /// </summary>
        protected override void WriteSuccessMessage() { }
    }
}
