using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// What the engine knows of an automated action that was refused or failed: the incident, the
    /// action and its instruction, the credentials and target it ran with, and the decline message.
    /// LogAutomatedActionError builds its audit entry from it.
    /// </summary>
    public class ViewerErrorData
    {
        public ViewerErrorData(Incident incindent, IncindentRunSBAAction action, Instruction instruction, string instructionName, string creditionalsString, InstructionType operationType, string targetName, string declineEx)
        {
            Incindent = incindent;
            Action = action;
            Instruction = instruction;
            InstructionName = instructionName;
            CreditionalsString = creditionalsString;
            OperationType = operationType;
            TargetName = targetName;
            DeclineEx = declineEx;
        }

        public Incident Incindent { get; }
        public IncindentRunSBAAction Action { get; }
        public Instruction Instruction { get; }
        public string InstructionName { get; }
        public string CreditionalsString { get; }
        public InstructionType OperationType { get; }
        public string TargetName { get; }
        public string DeclineEx { get; }
    }
}
