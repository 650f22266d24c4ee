namespace CalnoRix.DataBase
{
    /// <summary>
    /// SQL that AccessDBAccess runs through OLE DB; values go in as positional (?) parameters.
    /// </summary>
    internal static class CommonConsts
    {
        /// <summary>
        /// Counts the databases of the server with the name given as the one parameter.
        /// </summary>
        internal const string dbIsDataBaseExist = "SELECT COUNT(*) FROM master.dbo.sysdatabases WHERE name = ?";
    }
}
