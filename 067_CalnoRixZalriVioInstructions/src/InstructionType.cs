namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The kinds of item an instruction image is looked up for; the numbers are those the integer
    /// form of IInstructionImageProvider.GetAnyImage takes.
    /// </summary>
    public enum InstructionType
    {
        Instruction = 0,
        Procedure = 1,
        InstructionV2 = 2,
        Report = 3,
        InstructionType_Count = 4,
        // The kinds an interactive operation is given when it is no instruction.
        interactive_notification,
        CustomOperation,
        // The name the operation filters and StartOperation callers give a plain instruction (0).
        Basic = Instruction
    }
}
