using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace CalnoRix.DataBase
{
    /// <summary>
    /// A database of the given kind: SQL Server through SqlDBAccess, OLE DB through
    /// AccessDBAccess. A derived class may set _oDB to another IDataBase.
    /// </summary>
    public class sxDBAccess : IDisposable
    {
        protected eDBType _eDBType;
        protected IDataBase _oDB;

        protected sxDBAccess()
        {
        }

        public sxDBAccess(string sConnectionString, eDBType eType)
        {
            _eDBType = eType;
            if (eType == eDBType.OLEDB)
                _oDB = new AccessDBAccess(sConnectionString);
            else
                _oDB = new SqlDBAccess(sConnectionString);
        }

        /// <summary>
        /// A parameter of the kind of database given, without a connection.
        /// </summary>
        public static DbParameter CreateParam(eDBType eType, string sParamName, eDBFieldType eFieldType, int iSize, ParameterDirection oParamDir, object oValue)
        {
            return ParameterFactory(eType).CreateParam(sParamName, eFieldType, iSize, oParamDir, oValue);
        }

        public static DbParameter CreateParam(eDBType eType, string sParamName, eDBFieldType eFieldType, ParameterDirection oParamDir, object oValue)
        {
            return ParameterFactory(eType).CreateParam(sParamName, eFieldType, oParamDir, oValue);
        }

        public object ExecSPScalar(string sSPName, List<DbParameter> ListParams)
        {
            return _oDB.ExecSPScalar(sSPName, ListParams);
        }

        public DataSet GetDataSet(string sSPName, List<DbParameter> ListParams, CommandType eCommandType)
        {
            return _oDB.GetDataSet(sSPName, ListParams, eCommandType);
        }

        public void Dispose()
        {
            if (_oDB != null)
                _oDB.Dispose();
        }

        private static IDataBase ParameterFactory(eDBType eType)
        {
            if (eType == eDBType.OLEDB)
                return new AccessDBAccess();
            return new SqlDBAccess();
        }
    }
}
