namespace CalnoRix.DataBase
{
    /// <summary>
    /// The kind of database an sxDBAccess talks to.
    /// </summary>
    public enum eDBType
    {
        SQLServer,
        /// <summary>
        /// SQL Server through its client provider: the same as SQLServer.
        /// </summary>
        SqlClient = SQLServer,
        OLEDB,
    }
}
