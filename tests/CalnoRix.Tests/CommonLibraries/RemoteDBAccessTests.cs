using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using CalnoRix.DataBase;
using CalnoRix.Reflection;
using LibDBManager.Remote;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // Stored procedures run through the DB manager web service: parameters cross as typed text,
    // and the factory picks the remote path from the settings (which point at 127.0.0.1).
    public class RemoteDBAccessTests
    {
        class RemoteDataBase : IRemoteDataBase
        {
            public List<DBParameterDescriptor> Received = new List<DBParameterDescriptor>();
            public string ExecSPScalar(string connectionString, string sSPName, Collection<DBParameterDescriptor> ListParams)
            {
                Received.AddRange(ListParams);
                return PrimitiveTypeResolver.Serialize(42);
            }
            public int ExecSPNonQuery(string c, string s, Collection<DBParameterDescriptor> l) { throw new NotSupportedException(); }
            public string ExecSPNonQuery(string c, string s, Collection<DBParameterDescriptor> l, DBParameterDescriptor r) { throw new NotSupportedException(); }
            public DataSet GetDataSet(string c, string s, Collection<DBParameterDescriptor> l, int t) { throw new NotSupportedException(); }
            public void ExecTextCommand(string c, string s) { throw new NotSupportedException(); }
            public string GetRetValFromSP(string c, string s, Collection<DBParameterDescriptor> l, DBParameterDescriptor p) { throw new NotSupportedException(); }
            public bool IsExists(string c, string s) { throw new NotSupportedException(); }
            public bool TestConnection(string c) { throw new NotSupportedException(); }
            public void ExecArrayCommand(string c, string[] a) { throw new NotSupportedException(); }
            public void Dispose() { }
        }

        [Fact]
        public void StoredProcedureParametersCrossTheServiceTyped()
        {
            var remote = new RemoteDataBase();
            var id = Guid.NewGuid();
            var when = new DateTime(2020, 5, 1, 10, 30, 0, DateTimeKind.Utc);
            using (var db = new sxRemoteDBAccess("Server=127.0.0.1", eDBType.SQLServer, remote))
            {
                var result = db.ExecSPScalar("SP_SF_CreateOrUpdateLead", new List<DbParameter>
                {
                    sxDBAccess.CreateParam(eDBType.SqlClient, "DRGuid", eDBFieldType.GUID, ParameterDirection.Input, id),
                    sxDBAccess.CreateParam(eDBType.SqlClient, "DownloadTime", eDBFieldType.DateTime, ParameterDirection.Input, when),
                    sxDBAccess.CreateParam(eDBType.SqlClient, "Email", eDBFieldType.NVarChar, ParameterDirection.Input, DBNull.Value),
                });

                Assert.Equal(42, result);
            }

            var back = remote.Received.Select(DBParameterDescriptor.Convert).ToList();
            Assert.Equal(SqlDbType.UniqueIdentifier, ((System.Data.SqlClient.SqlParameter)back[0]).SqlDbType);
            Assert.Equal(id, back[0].Value);
            Assert.Equal(when, back[1].Value);
            Assert.Equal(DBNull.Value, back[2].Value);
        }

        [Fact]
        public void AFloatingPointParameterCrossesTheServiceWhole()
        {
            var remote = new RemoteDataBase();
            using (var db = new sxRemoteDBAccess("Server=127.0.0.1", eDBType.SQLServer, remote))
                db.ExecSPScalar("SP_SetRatio", new List<DbParameter>
                {
                    sxDBAccess.CreateParam(eDBType.SqlClient, "Ratio", eDBFieldType.Decimal, ParameterDirection.Input, 0.1 + 0.2),
                });

            Assert.Equal(0.1 + 0.2, DBParameterDescriptor.Convert(remote.Received.Single()).Value);
        }

        [Fact]
        public void ASqlDateParameterCrossesTheServiceAsItsDate()
        {
            // The CRM sync passes its dates as SqlDateTime, an unset one as SQL NULL.
            var remote = new RemoteDataBase();
            using (var db = new sxRemoteDBAccess("Server=127.0.0.1", eDBType.SQLServer, remote))
                db.ExecSPScalar("SP_SF_CreateOrUpdateLead", new List<DbParameter>
                {
                    sxDBAccess.CreateParam(eDBType.SqlClient, "DownloadTime", eDBFieldType.DateTime, ParameterDirection.Input, new System.Data.SqlTypes.SqlDateTime(2020, 5, 1, 10, 30, 0)),
                    sxDBAccess.CreateParam(eDBType.SqlClient, "WhenCreated", eDBFieldType.DateTime, ParameterDirection.Input, System.Data.SqlTypes.SqlDateTime.Null),
                });

            var back = remote.Received.Select(DBParameterDescriptor.Convert).ToList();
            Assert.Equal(new DateTime(2020, 5, 1, 10, 30, 0), back[0].Value);
            Assert.Equal(DBNull.Value, back[1].Value);
        }

        // Once a SOAP client has run in the test process, Mono's System.Web serves the configuration
        // from web settings; the factory reads the test's own settings in a domain of its own.
        [Fact]
        public void FactoryUsesTheServiceNamedInTheSettings()
        {
            var domain = AppDomain.CreateDomain("settings", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(() =>
                {
                    using (var db = DBAccessFactory.GetDBAccess("Server=127.0.0.1"))
                        AppDomain.CurrentDomain.SetData("type", db.GetType());
                });
                Assert.Equal(typeof(sxRemoteDBAccess), domain.GetData("type"));
            }
            finally { AppDomain.Unload(domain); }
        }
    }
}
