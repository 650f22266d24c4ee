using System;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Interactive
{
    /// <summary>
    /// An operation offered on a selection: its id, title and kind, and whether it is enabled.
    /// </summary>
    [Serializable]
    public class InteractiveOperation
    {
        public object oOperationId { set; get; }
        public string sTitle { set; get; }
        public string sDescription { set; get; }
        public bool bEnabled { set; get; }
        public string Message { set; get; }
        public string ImageKey { set; get; }
        public int ImageIndex { set; get; }
        public string Category { set; get; }
        public bool IsSBA { set; get; }
        public string RegDisplayName { set; get; }
        public Version MinSupportedClientAgentVersion { set; get; }

        public InstructionType iOperationType { set; get; }

        public InteractiveOperation()
        {
            bEnabled = true;
            iOperationType = InstructionType.interactive_notification;
        }
    }
}
