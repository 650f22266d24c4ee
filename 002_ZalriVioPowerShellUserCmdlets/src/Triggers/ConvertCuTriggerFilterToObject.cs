using System;
using System.Management.Automation;
using System.Linq;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    /// <summary>
    /// <para type="synopsis">Convert Cu Trigger Filter into object that can be use with the with the right propetries.</para>
    /// <para type="description">
    /// Can use this function to generate object from TriggerFilter, this object can be use with the trigger commandlets for  $FilterNodes. 
    /// </para>
    /// </summary>
    /// <example>
    ///   <code>Convert-CuTriggerFilterToObject -RecordType 'Machine' -Filter 'Type like "xen"'</code>
    ///   <para>This command results with hash table that can be param for any command inside this module up to you to msame sure the methods there in this filter are valid.</para>
    /// </example>
    /// <example>
    ///   <code>$NewFilter= Convert-CuTriggerFilterToObject -RecordType 'process' -Filter 'Type like "xen"'</code>
    /// </example>
    /// <example>
    ///   <code>$firefoxFilters = @(
    ///       'Name like "firefox"',
    ///       'GroupOrder = "2"'
    ///   )
    ///   $FilterExpressions = $firefoxFilters -join " AND "
    ///   $NewFilter = Convert-CuTriggerFilterToObject -RecordType 'process' -Filter $FilterExpressions</code>
    ///   <para>using this filter in order to create complex filter, once convert into filter object pass it into the $FilterNodes of the command that you want (New-CUTrigger / Update-CUTrigger)</para>
    /// </example>
    /// <example>
    ///   <code>---------</code>
    ///   <para>generic action to use: </para>
    ///   <code>$FilterNodes = Get-content "c:\tmp\FilterNodes.txt" | Convert-CuTriggerFilterToObject  -RecordType 'machine'</code>
    ///   <para>the $Filter_pass_to_command $FilterNodes part content with the nodes for trigger filter command</para>
    ///   <code>---------</code>
    /// </example>
    [Cmdlet(VerbsData.Convert, "CuTriggerFilterToObject")]
    public class ConvertCuTriggerFilterToObject : SecuredZalriVioPSCmdlet
    {       

        /// <summary>
        /// <para type="description">Mandatory: The Record type that the filter is related to </para>
        /// <para type="description">Options = 'process', 'machine','serversession','desktopsession','incident'  </para>
        /// </summary>
        /// <example>
        ///   <code>$RecordType = 'incident'</code>
        /// </example>
        [Parameter(Mandatory = true, Position = 1)]
        public IncidentTriggerRecordType RecordType { get; set; }

        /// <summary>
        /// <para type="description">Mandatory: The Filter itself </para>
        /// <para type="description">Can use this command 'Get-CUTrigger'</para>
        /// </summary>
        /// <example>
        ///   <code> $Filter = "Completion qips > '4.0'"</code>
        ///   <para>if value required add \ before the " mark: Name in ('firefox')" '</para>
        /// </example>
        [Parameter(Mandatory = true, Position = 2)]
        public string Filter { get; set; }

        /// <summary>
        /// The text is parsed by the service, so what it accepts depends on RecordType. The
        /// service's errors come back through InvokeServiceMethod.
        /// </summary>
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                // This is a direct call with no awaiting, unlike the trigger update calls in these
                // files.
                ConvertCuTriggerFilterToObjectResponse response = ((IIncidentTriggerService)svc).ConvertCuTriggerFilterToObject(Filter, RecordType);
                // Only the node list is written. It can be passed straight into -FilterNodes of
                // Update-CUTrigger.
                WriteObject(response.FilterNodes);
            });
        }

        /// <summary>
        /// Empty so that only the nodes reach the pipeline.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
