// Stands in for Microsoft.PowerShell.Commands.ConvertFromJsonCommand (ConvertFrom-Json): writes the
// value of the JSON text given, an array as one object[].
using System.Management.Automation;
using System.Text;

namespace Microsoft.PowerShell.Commands
{
    [Cmdlet(VerbsData.ConvertFrom, "Json")]
    public class ConvertFromJsonCommand : Cmdlet
    {
        private readonly StringBuilder _input = new StringBuilder();

        [Parameter(Mandatory = true, Position = 0, ValueFromPipeline = true)]
        public string InputObject { get; set; }

        protected override void ProcessRecord()
        {
            _input.AppendLine(InputObject);
        }

        protected override void EndProcessing()
        {
            var result = JsonObject.ConvertFromJson(_input.ToString(), out var error);
            if (error != null)
            {
                ThrowTerminatingError(error);
            }
            WriteObject(result);
        }
    }
}
