using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace CalnoRix.DataBase
{
    /// <summary>
    /// One database connection: stored procedures, text commands and transactions.
    /// </summary>
    public interface IDataBase : IDisposable
    {
        DbParameter CreateParam(string sParamName, eDBFieldType eDBType, int iSize, ParameterDirection oParamDir, object oValue);

        DbParameter CreateParam(string sParamName, eDBFieldType eDBType, ParameterDirection oParamDir, object oValue);

        int ExecSPNonQuery(string sSPName, List<DbParameter> ListParams);

        object ExecSPNonQuery(string sSPName, List<DbParameter> ListParams, DbParameter RetParam);

        object ExecSPScalar(string sSPName, List<DbParameter> ListParams);

        DbDataReader ExecSPDataReader(string sSPName, List<DbParameter> ListParams);

        DataSet GetDataSet(string sSPName, List<DbParameter> ListParams, CommandType eCommandType);

        void BeginTransaction();

        void CommitTransaction();

        void RollBackTransaction();

        void ExecTextCommand(string sCommandText);

        object GetRetValFromSP(string sSPName, List<DbParameter> lParams, DbParameter oParamToReturn);

        bool IsExists(string sDBName);

        bool TestConnection();

        void ExecArrayCommand(string[] arrCommand);
    }
}
