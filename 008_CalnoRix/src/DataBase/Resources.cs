namespace CalnoRix.DataBase
{
    /// <summary>
    /// SQL that SqlDBAccess runs; values go in as named parameters.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Counts the databases of the server named by the @DBName parameter.
        /// </summary>
        internal const string dbIsDataBaseExist = "SELECT COUNT(*) FROM sys.databases WHERE name = @DBName";
    }
}
