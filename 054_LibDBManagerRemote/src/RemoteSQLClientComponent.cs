/*
 * Client-side IDataBase that forwards each call to an IRemoteDataBase and adds the stored
 * connection string. Outgoing DbParameter lists are flattened into DBParameterDescriptor
 * collections. String results from the service are turned back into objects with
 * PrimitiveTypeResolver.Desrialize, while DataSet, bool and int results pass through unchanged.
 * Readers and transactions throw NotImplementedException; on the server side each call opens and
 * disposes its own adapter, so no transaction could span calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalnoRix.DataBase;
using System.Data.Common;
using System.Data;
using System.Collections.ObjectModel;

namespace LibDBManager.Remote
{
    public class RemoteSQLClientComponent : IDataBase
    {
        #region Members

        /// <summary>
        /// Owned by this component: Dispose disposes it, and sxRemoteDBAccess passes in the same
        /// client the factory created.
        /// </summary>
        private IRemoteDataBase innerService;
        /// <summary>
        /// Sent with every request; the server opens its connection with this string.
        /// </summary>
        private string connectionString;
        #endregion

        #region Ctor

        public RemoteSQLClientComponent(string sConnectionString, IRemoteDataBase innerService)
        {
            this.innerService = innerService;
            this.connectionString = sConnectionString;
        }

        #endregion

        #region IDataBase

        public DbParameter CreateParam(string sParamName, eDBFieldType eDBType, int iSize, ParameterDirection oParamDir, object oValue)
        {
            // Parameters are built locally and always for SQLServer, whatever database type the
            // caller has in mind.
            return sxDBAccess.CreateParam(CalnoRix.DataBase.eDBType.SQLServer, sParamName, eDBType, iSize, oParamDir, oValue);
        }

        public DbParameter CreateParam(string sParamName, eDBFieldType eDBType, ParameterDirection oParamDir, object oValue)
        {
            return sxDBAccess.CreateParam(CalnoRix.DataBase.eDBType.SQLServer, sParamName, eDBType, oParamDir, oValue);
        }

        public int ExecSPNonQuery(string sSPName, List<DbParameter> ListParams)
        {
            // Convert(null) returns null, so a missing list travels as null rather than as an
            // empty collection.
            return innerService.ExecSPNonQuery(connectionString, sSPName, Convert(ListParams));
        }

        public object ExecSPNonQuery(string sSPName, List<DbParameter> ListParams, DbParameter RetParam)
        {
            // Unlike the list, RetParam must not be null: DBParameterDescriptor.Convert throws
            // InvalidOperationException for null before any request is sent.
            string sRetVal = innerService.ExecSPNonQuery(connectionString, sSPName, Convert(ListParams), Convert(RetParam));
            // The server turned its object result into a string with
            // PrimitiveTypeResolver.Serialize; this call restores the object.
            return CalnoRix.Reflection.PrimitiveTypeResolver.Desrialize(sRetVal);
        }

        public object ExecSPScalar(string sSPName, List<DbParameter> ListParams)
        {
            string sRetVal = innerService.ExecSPScalar(connectionString, sSPName, Convert(ListParams));
            return CalnoRix.Reflection.PrimitiveTypeResolver.Desrialize(sRetVal);
        }

        public DbDataReader ExecSPDataReader(string sSPName, List<DbParameter> ListParams)
        {
            // A live reader is never sent over the service; GetDataSet is the remote way to read
            // rows.
            throw new NotImplementedException("This operation is not supported.");
        }

        public DataSet GetDataSet(string sSPName, List<DbParameter> ListParams, CommandType eCommandType)
        {
            // CommandType is sent as an int, for example StoredProcedure as 4; the server casts it
            // back.
            return innerService.GetDataSet(connectionString, sSPName, Convert(ListParams), (int)eCommandType);
        }

        public void BeginTransaction()
        {
            throw new NotImplementedException("This operation is not supported.");
        }

        public void CommitTransaction()
        {
            throw new NotImplementedException("This operation is not supported.");
        }

        public void ExecTextCommand(string sCommandText)
        {
            innerService.ExecTextCommand(connectionString, sCommandText);
        }

        public object GetRetValFromSP(string sSPName, List<DbParameter> lParams, DbParameter oParamToReturn)
        {
            string sRetVal = innerService.GetRetValFromSP(connectionString, sSPName, Convert(lParams), Convert(oParamToReturn));
            return CalnoRix.Reflection.PrimitiveTypeResolver.Desrialize(sRetVal);
        }

        public bool IsExists(string sDBName)
        {
            return innerService.IsExists(connectionString, sDBName);
        }

        public bool TestConnection()
        {
            return innerService.TestConnection(connectionString);

        }

        public void ExecArrayCommand(string[] arrCommand)
        {
            innerService.ExecArrayCommand(connectionString, arrCommand);
        }

        public void RollBackTransaction()
        {
            throw new NotImplementedException("This operation is not supported.");
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // This also disposes the web-service client shared with the sxRemoteDBAccess that
            // created this component.
            innerService.Dispose();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Keeps the order of the parameters; the first non-SqlParameter entry makes the whole
        /// conversion throw.
        /// </summary>
        private Collection<DBParameterDescriptor> Convert(List<DbParameter> parameters)
        {
            if (parameters == null)
            {
                return null;
            }
            Collection<DBParameterDescriptor> convertedParameters = new Collection<DBParameterDescriptor>();
            foreach (DbParameter p in parameters)
            {
                convertedParameters.Add(DBParameterDescriptor.Convert(p));
            }
            return convertedParameters;
        }

        private DBParameterDescriptor Convert(DbParameter item)
        {
            return DBParameterDescriptor.Convert(item);
        }

        #endregion


    }
}
