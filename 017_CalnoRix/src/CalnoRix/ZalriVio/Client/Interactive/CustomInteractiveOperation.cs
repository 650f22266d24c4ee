/*
 * Builds enabled custom-operation entries from an ErrorResolveOptions value, which also serves as
 * the operation id, and gives each a fixed display title.
 */
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Interactive
{
    public class CustomInteractiveOperation : InteractiveOperation
    {
        public CustomInteractiveOperation(): base() { }

        public static CustomInteractiveOperation Create(ErrorResolveOptions resolveAction)
        {
            var res = new CustomInteractiveOperation
            {
                bEnabled = true,
                iOperationType = ZalriVio.Instructions.InstructionType.CustomOperation,
                oOperationId = resolveAction,
                sTitle = getTitle(resolveAction)
            };

            return res;
        }

        /// <summary>
        /// Four options have fixed titles; any other value falls back to its enum name, so a new
        /// option is shown as its identifier until it gets a case here.
        /// </summary>
        static string getTitle(ErrorResolveOptions resolveAction)
        {
            switch (resolveAction)
            {
                case ErrorResolveOptions.Connect: return "Connect Again";
                case ErrorResolveOptions.Upgrade: return "Update Agent Version";
                case ErrorResolveOptions.DotNet: return "Deploy .NET Framework";
                case ErrorResolveOptions.Deploy: return "Deploy Again";
                default: return resolveAction.ToString();
            }
        }
    }
}
