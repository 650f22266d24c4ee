namespace CalnoRix.ZalriVio.Instructions.SBA
{
    /// <summary>
    /// What happened to a script based instruction; the names are shown to the user ("... has been
    /// SBAInstructionAdded").
    /// </summary>
    public enum eSBAUpdateType
    {
        SBAInstructionAdded,
        SBAInstructionRemoved,
        SBAInstructionUpdated
    }
}
