namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The registry operation an action asks the agent for; it travels as the action's "opCode"
    /// property (as an int) and the registry provider reads it back to choose how to decode the reply.
    /// </summary>
    public enum eRegRequests
    {
        GetSubKeysNames,
        GetValues,
        CreateSubKey,
        DeleteSubKey,
        CopySubKeyTree,
        CreateValue,
        CopyValue,
        MoveValue,
        DeleteValue,
        RenameKey,
        RenameValue,
        GetAccounts,
        StartSearch,
        MoveSubKeyTree,
        GetValue,
        ImportSubKey,
        COPY_VALUE,
        MOVE_VALUE,
        GET_ACCOUNTS,
        SendFileToImport,
        ExportToDistribute,
        RequestRegDeleteSubKey,
        RequestRegDeleteValue,
        RequestRegRenameSubKey
    }
}
