/*
 * Builds record-database resources keyed by the value of one field of a record. The caller first
 * sets the key field with Z and the base fields with I. N or CreateResourceDescriptor then look up
 * the record named by a view descriptor and read the key field's value from it. They index the
 * resource by the first base field's name.
 */
using System.Net.Http;
using Newtonsoft.Json;
using System.Windows.Forms;

using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.Parsing.Formulas;
using CalnoRix.ZalriVio.Client.Management;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Parsing;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.DataProviders.FolderStress;
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.Builder;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.WebSocket;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.ServiceDiscovery;
using ZalriVio.Common.Enums;
using ZalriVio.Client.Base.Interactive.Services;
using CalnoRix.ZalriVio.Master;
using ZalriVio.ConfigurationModels;
using ZalriVio.Core.Models;
using ZalriVio.Client.Base.Models;
using ZalriVio.Client.Base.Interactive;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.Configuration.Common.Client.Threads;

namespace A
{
    internal partial class TRP : IQueryBuilder
    {
        /// <summary>
        /// J holds the base table name from the constructor, P the key field set by Z, and W the
        /// fields set by I.
        /// </summary>
        public string J;
        public ZalriVioFieldDescriptor P;
        public ZalriVioFieldDescriptor[] W;
        public TRP(string _baseTableName)
        {
            this.J = _baseTableName;
        }
        public void Z(ZalriVioFieldDescriptor fdKey)
        {
            this.P = fdKey;
        }
        public void I(params ZalriVioFieldDescriptor[] fdBase)
        {
            this.W = fdBase;
        }
        /// <summary>
        /// Returns null when the key field's table differs from the descriptor's entity, compared
        /// without regard to case, or when the record is not found. Otherwise it returns an
        /// observable over the resource.
        /// </summary>
        public DBRecordObservable N(IRecordsDB db, ViewDescriptor descriptor)
        {
            if (string.Compare(this.P.TableName, descriptor.RecordId.EntityName, true) != 0)
            {
                return null;
            }
            var record = db.GetRecord(descriptor.RecordId.EntityName, descriptor.RecordId.RecordGuid.ToString());
            if (record == null)
            {
                return null;
            }
            // Both P and W must be set before this point, and W needs at least one element because
            // only W[0] is used as the index property.
            var key = record.KN(this.P.Name);

            return db.CreateRecordObservable(new ResourceDescriptor(descriptor.ResourceName, key, RecordsDBQueryType.PropertyIndex)
            {
                IndexProperty = W[0].Name

            });
        }
        /// <summary>
        /// Works like N but skips the table-name check and returns only the descriptor, without
        /// creating an observable.
        /// </summary>
        public ResourceDescriptor CreateResourceDescriptor(IRecordsDB recordsDB, ViewDescriptor descriptor)
        {
            var record = recordsDB.GetRecord(descriptor.RecordId.EntityName, descriptor.RecordId.RecordGuid.ToString());
            if (record == null)
            {
                return null;
            }
            var key = record.KN(this.P.Name);
            return new ResourceDescriptor(descriptor.ResourceName, key, RecordsDBQueryType.PropertyIndex)
            {
                IndexProperty = W[0].Name
            };
        }
    }
}
