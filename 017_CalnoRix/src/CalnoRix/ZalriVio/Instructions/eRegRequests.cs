namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The registry operation an action asks the agent for; it travels as the action's "opCode"
    /// property (the decimal string of the value) and the reply is decoded by it.
    /// </summary>
    public enum eRegRequests
    {
        GetSubKeysNames,
        GetValues,
        GetValue,
        CreateSubKey,
        DeleteSubKey,
        CopySubKeyTree,
        MoveSubKeyTree,
        ImportSubKey,
        CreateValue,
        DeleteValue,
        COPY_VALUE,
        MOVE_VALUE,
        RenameKey,
        RenameValue,
        GET_ACCOUNTS,
        StartSearch,
        SendFileToImport,
        ExportToDistribute,
        RequestRegDeleteSubKey = DeleteSubKey,
        RequestRegDeleteValue = DeleteValue,
        RequestRegRenameSubKey = RenameKey,
        CopyValue = COPY_VALUE,
        MoveValue = MOVE_VALUE,
        GetAccounts = GET_ACCOUNTS
    }
}
