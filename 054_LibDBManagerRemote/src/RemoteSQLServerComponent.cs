/*
 * Server-side IRemoteDataBase that reverses the client's flattening. For each request it rebuilds
 * SqlParameters from the descriptors, runs the operation on a new SqlDBAccess opened with the
 * supplied connection string, and disposes that adapter before returning. Object results are
 * turned into strings with PrimitiveTypeResolver.Serialize to fit the SOAP contract, while
 * DataSet, bool and int go back as they are. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using CalnoRix.DataBase;
using System.Data;
using CalnoRix.Reflection;
using System.Collections.ObjectModel;

namespace LibDBManager.Remote
{
    public class RemoteSQLServerComponent : IRemoteDataBase
    {
        public RemoteSQLServerComponent()
        {
        }
        #region Helpers

        /// <summary>
        /// The adapter is always SqlDBAccess, so this service talks only to SQL Server.
        /// </summary>
        private IDataBase GetDBAdapter(string connectionString)
        {
            return new SqlDBAccess(connectionString);
        }

        /// <summary>
        /// Null stays null, and the rebuilt list keeps the order in which the parameters were sent.
        /// </summary>
        private List<DbParameter> Convert(Collection<DBParameterDescriptor> parameters)
        {
            if (parameters == null)
            {
                return null;
            }
            List<DbParameter> convertedParameters = new List<DbParameter>();
            foreach (DBParameterDescriptor p in parameters)
            {
                convertedParameters.Add(DBParameterDescriptor.Convert(p));
            }
            return convertedParameters;
        }

        /// <summary>
        /// A null descriptor fails with a NullReferenceException inside
        /// DBParameterDescriptor.Convert.
        /// </summary>
        private DbParameter Convert(DBParameterDescriptor item)
        {
            return DBParameterDescriptor.Convert(item);
        }

        #endregion

        #region Server side operations

        public int ExecSPNonQuery(string connectionString, string sSPName, Collection<DBParameterDescriptor> ListParams)
        {
            // The using block disposes the adapter even when the call throws; the exception then
            // propagates to the service layer.
            using (IDataBase innerDB = GetDBAdapter(connectionString))
            {
                return innerDB.ExecSPNonQuery(sSPName, Convert(ListParams));
            }
        }

        public string ExecSPNonQuery(string connectionString, string sSPName, Collection<DBParameterDescriptor> ListParams, DBParameterDescriptor RetParam)
        {
            using (IDataBase innerDB = GetDBAdapter(connectionString))
            {
                object retVal = innerDB.ExecSPNonQuery(sSPName, Convert(ListParams), Convert(RetParam));
                // RemoteSQLClientComponent turns this string back into an object with Desrialize.
                return PrimitiveTypeResolver.Serialize(retVal);
            }
        }

        public string ExecSPScalar(string connectionString, string sSPName, Collection<DBParameterDescriptor> ListParams)
        {
            using (IDataBase innerDB = GetDBAdapter(connectionString))
            {
                object retVal = innerDB.ExecSPScalar(sSPName, Convert(ListParams));
                return PrimitiveTypeResolver.Serialize(retVal);
            }
        }

        public DataSet GetDataSet(string connectionString, string sSPName, Collection<DBParameterDescriptor> ListParams, int eCommandType)
        {
            using (IDataBase innerDB = GetDBAdapter(connectionString))
            {
                // The DataSet is disconnected, so it stays usable after the adapter is disposed at
                // the end of the using block.
                return innerDB.GetDataSet(sSPName, Convert(ListParams), (CommandType)eCommandType);
            }
        }

        public void ExecTextCommand(string connectionString, string sCommandText)
        {
            using (IDataBase innerDB = GetDBAdapter(connectionString))
            {
                innerDB.ExecTextCommand(sCommandText);
            }
        }

        public string GetRetValFromSP(string connectionString, string sSPName, Collection<DBParameterDescriptor> lParams, DBParameterDescriptor oParamToReturn)
        {
            using (IDataBase innerDB = GetDBAdapter(connectionString))
            {
                object retVal = innerDB.GetRetValFromSP(sSPName, Convert(lParams), Convert(oParamToReturn));
                return PrimitiveTypeResolver.Serialize(retVal);
            }
        }

        public bool IsExists(string connectionString, string sDBName)
        {
            using (IDataBase innerDB = GetDBAdapter(connectionString))
            {
                return innerDB.IsExists(sDBName);
            }
        }

        public bool TestConnection(string connectionString)
        {
            using (IDataBase innerDB = GetDBAdapter(connectionString))
            {
                return innerDB.TestConnection();
            }
        }

        public void ExecArrayCommand(string connectionString, string[] arrCommand)
        {
            using (IDataBase innerDB = GetDBAdapter(connectionString))
            {
                innerDB.ExecArrayCommand(arrCommand);
            }
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Nothing to release, because each operation already disposes its own adapter.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
