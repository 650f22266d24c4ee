using System.Collections.Generic;
using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    /// <summary>
    /// <para type="synopsis">Convert Cu Trigger Filter as its stored on the backend.</para>
    /// <para type="description">
    /// can be use to see the result of complex filter settings (or can just convert the filter filter nodes object into a filter string)</para>
    /// </summary>
    /// <example>
    ///   <code>Get-CUTrigger | Convert-CuTriggerFilterToString</code>
    ///   <para>This command results with a filter string.</para>
    /// </example>
    /// <example>
    ///   <code>$FilterTree = Convert-CuTriggerFilterToString -FilterNodes $FilterNodes</code>
    /// </example>
    /// <example>
    ///   <code> $SessionVDI = [TriggerFilterNode]::CreateValueNode(
    ///              "OperatingSystemSKU",
    ///              [TriggerFilterOperator]::Like,
    ///              "개발 포트폴리오"
    ///          )
    ///          $SessionVDI.Children = @(
    ///              [TriggerFilterNode]::CreateValueNode(
    ///                  "OperatingSystemSKU",
    ///                  [TriggerFilterOperator]::Like,
    ///                  "개발 포트폴리오"
    ///              )
    ///          )
    ///          $FilterNode = [TriggerFilterNode]::CreateLevelNode(
    ///              [TriggerLevel]::Session,
    ///              @($SessionVDI)
    ///          )         
    ///          $FilterTree = Convert-CuTriggerFilterToString -FilterNodes $FilterNodes</code>
    /// </example>
    /// <example>
    ///   <code>$FilterTree = Convert-CuTriggerFilterToString -FilterNodes $FilterNodes </code>
    /// </example>
    [Cmdlet(VerbsData.Convert, "CuTriggerFilterToString")]
    public class ConvertCuTriggerFilterToString : SecuredZalriVioPSCmdlet
    {
        /// <summary>
        /// <para type="description">Mandatory: The Filter chain (trigger nodes)</para>
        /// </summary>
        /// <example>
        ///   <code> $GroupFilterTerms = [TriggerFilterNode]@{
        ///              Type = [TriggerFilterNodeType]::FilterTerm
        ///              Name = "Group"
        ///              Operator = "contains"
        ///              Value = 'Long'
        ///              Children = @()
        ///              Values = @('Long', 'Short')
        ///           }
        ///           $FilterNodes = @(
        ///              [TriggerFilterNode]@{
        ///                 Type = [TriggerFilterNodeType]::Level
        ///                 Name = [TriggerLevel]::AllProcesses
        ///                 Children = @($GroupFilterTerms)
        ///              }
        ///           )
        ///           
        ///           Convert-CuTriggerFilterToString -FilterNodes $FilterNodes </code>
        /// </example>
        [Parameter(Mandatory = true, Position = 1)]
        public List<TriggerFilterNode> FilterNodes { get; set; }
               
        /// <summary>
        /// The reverse of Convert-CuTriggerFilterToObject: the service builds the filter text from
        /// the node tree.
        /// </summary>
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                // FilterNodes is sent as given, with no checks made here.
                ConvertCuTriggerFilterToStringResponse response = ((IIncidentTriggerService)svc).ConvertCuTriggerFilterToString(FilterNodes);
                // Only the string is written, so the output can be stored and later read back by
                // Convert-CuTriggerFilterToObject.
                WriteObject(response.Filter);
            });
        }

        /// <summary>
        /// Empty so that the filter string is the only output.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
