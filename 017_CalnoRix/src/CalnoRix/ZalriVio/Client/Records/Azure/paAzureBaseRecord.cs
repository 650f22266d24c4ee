/*
 * Keeps the paAzureConnection passed in the creation parameters and returns it as both the
 * connection record and the SecurableRecord. Security checks on any derived Azure record therefore
 * go through that connection.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public abstract class paAzureBaseRecord : paRecord
    {

        private readonly paAzureConnection _connection;

        protected paAzureBaseRecord(AzureResourceCreationParam creationParam) : base(creationParam)
        {
            _connection = creationParam.Connection;
        }

        public paAzureConnection Connection { get { return _connection; } }

        public override paRecord GetConnectionRecord()
        {
            return Connection;
        }

        public override Guid GetConnectionId()
        {
            // Falls back to the base class's id when no connection was supplied.
            return Connection?.recordGuid ?? base.GetConnectionId();
        }

        public override ISecurableRecord SecurableRecord
        {
            get { return Connection; }
        }
    }
}
