/*
 * Contract for the database operations that can cross the web service, with the connection string
 * passed on every call and parameters passed as DBParameterDescriptor. Results that IDataBase
 * returns as object come back here as serialized strings. DBManagerWSClient implements it on the
 * client side and RemoteSQLServerComponent on the server side.
 */
using System;
using System.Web.Services;
using System.Data;
using System.Collections.ObjectModel;

namespace LibDBManager.Remote
{
    public interface IRemoteDataBase : IDisposable
    {
        int ExecSPNonQuery(string connectionString, string sSPName, Collection<DBParameterDescriptor> ListParams);

        string ExecSPNonQuery(string connectionString, string sSPName, Collection<DBParameterDescriptor> ListParams, DBParameterDescriptor RetParam);

        string ExecSPScalar(string connectionString, string sSPName, Collection<DBParameterDescriptor> ListParams);

        /// <summary>
        /// eCommandType carries a System.Data.CommandType as its int value.
        /// </summary>
        DataSet GetDataSet(string connectionString, string sSPName, Collection<DBParameterDescriptor> ListParams, int eCommandType);

        void ExecTextCommand(string connectionString, string sCommandText);

        string GetRetValFromSP(string connectionString, string sSPName, Collection<DBParameterDescriptor> lParams, DBParameterDescriptor oParamToReturn);

        bool IsExists(string connectionString, string sDBName);

        bool TestConnection(string connectionString);

        void ExecArrayCommand(string connectionString, string[] arrCommand);
    }
}
