/*
 * Describes one entry that an interactive console UI can list and act on: an identifier, texts, an
 * enabled flag, image and category data, and the instruction type that says what choosing it
 * triggers. The base constructor marks every new entry as enabled and as a plain notification. The
 * derived factory turns an error-resolve option into an entry whose identifier is that option and
 * whose title is a readable label.
 */
using System;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.Interactive
{
    [Serializable]
    public class InteractiveOperation
    {
        /// <summary>
        /// Typed as object so it can hold any key; entries built by Create hold the
        /// ErrorResolveOptions value itself, boxed.
        /// </summary>
        public object oOperationId { set; get; }
        public string sTitle { set; get; }
        public string sDescription {set; get; }
        public bool bEnabled { set; get; }
        public string Message { set; get; }
        public string ImageKey { set; get; }
        public int ImageIndex { set; get; }
        public string Category { set; get; }

        public InstructionType iOperationType { set; get; }

        public InteractiveOperation()
        {
            bEnabled = true;
            iOperationType = InstructionType.interactive_notification;
        }
    }

    [Serializable]
    public class CustomInteractiveOperation : InteractiveOperation
    {
        /// <summary>
        /// Only the enabled flag, instruction type, identifier and title are set here; description,
        /// message, image and category stay null or zero.
        /// </summary>
        public static CustomInteractiveOperation Create(CalnoRix.ZalriVio.Client.Records.ErrorResolveOptions resolveAction)
        {
            CustomInteractiveOperation result = new CustomInteractiveOperation()
            {
                bEnabled = true,
                iOperationType = InstructionType.interactive_activate_resolve_option,
                oOperationId = resolveAction,
                sTitle = GetOptionText(resolveAction)
            };

            return result;
        }

        private static string GetOptionText(CalnoRix.ZalriVio.Client.Records.ErrorResolveOptions resolveAction)
        {
            switch (resolveAction)
            {
                case CalnoRix.ZalriVio.Client.Records.ErrorResolveOptions.ConnectionAgain:
                    return "Connect Again";

                case CalnoRix.ZalriVio.Client.Records.ErrorResolveOptions.UpdateAgent:
                    return "Update Agent Version";
             
                case CalnoRix.ZalriVio.Client.Records.ErrorResolveOptions.DeployDotNetFramework:
                    return "Deploy .NET Framework";
                
                case CalnoRix.ZalriVio.Client.Records.ErrorResolveOptions.DeployAgent:
                    return "Deploy Again";
                
                // Options without a label fall back to the enum member name, or to the bare number
                // if the value is not a defined member.
                default:
                    return resolveAction.ToString();
            }
        }
    }
}
