namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    using System;

    using DB;
    using SecurityPolicy;

    /// <summary>
    /// A base for Azure records.
    /// </summary>
    /// <seealso cref="paRecord" />
    public abstract class paAzureBaseRecord : paRecord
    {
        protected paAzureBaseRecord(AzureResourceCreationParam creationParam):
            base(creationParam)
        {
            // Connection is set once and read by GetConnectionRecord, GetConnectionId and
            // SecurableRecord.
            this.Connection = creationParam.Connection;
        }

        /// <summary>
        /// Gets the record's connection
        /// To identify Azure records returns <see cref="Connection"/>
        /// </summary>
        public paAzureConnection Connection { get; }

        /// <summary>
        /// Gets the connection record.
        /// </summary>
        /// <returns><see cref="paRecord"/></returns>
        public override paRecord GetConnectionRecord()
        {
            return this.Connection;
        }

        /// <summary>Gets the connection id.</summary>
        /// <returns>connection id</returns>
        /// <remarks>
        ///   <para>
        ///     Folder builder uses GetConnectionId to identify roots and handle visibility so it shouldn's return an
        ///     empty guid.
        ///   </para>
        /// </remarks>
        public override Guid GetConnectionId()
        {
            // Without a connection, the base class id is used instead of the connection's Guid.
            return this.Connection?.recordGuid ?? base.GetConnectionId();
        }

        /// <summary>
        /// Security for every Azure record is decided by its connection, not by the record itself.
        /// </summary>
        public override ISecurableRecord SecurableRecord => this.Connection;
    }
}
