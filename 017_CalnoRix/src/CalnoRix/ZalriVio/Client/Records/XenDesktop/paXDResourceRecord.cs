/*
 * Abstract base for resource records that hang under a site connection. The connection comes from
 * the creation parameters and serves as this record's data-collector source, securable record and
 * partitionable record. The parent container is set through AssociateToParent, and the folder path
 * is read from that parent.
 */
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public abstract class paXDResourceRecord : paRecord
    {
        public paXDResourceRecord(XDResourceCreationParam p) : base(p)
        {
            this.Connection = p.Connection;
            // The owner is built from the connection, so the connection must already be assigned
            // when this runs.
            this.oOwnerMachine = new SiteOwner(this.Connection);
        }
        public override Guid GetDataCollectorId()
        {
            return Connection.GetDataCollectorId();
        }
        public paXDSiteConnection Connection {


            get; private set;

        }

        public override ISecurableRecord SecurableRecord {
            get {
                return Connection;
            }
        }

        public override string sFolderPath {
            // The path always follows the current Parent and is null when there is none; the
            // setter still stores into the base property.
            get { return Parent?.Path; }
            set { base.sFolderPath = value; }
        }


        public paXDContainer Parent {
            get; protected set;
        }

        public override IPartitionAbleRecord PartitionAbleRecord {
            get { return Connection; }
        }

        public void AssociateToParent(paXDContainer container)
        {
            if (null == container) {
                // A null container attaches the record directly under its site connection.
                container = this.Connection; 
            }
            // Re-associating with the current parent returns early, so the hook is not called.
            if (container == this.Parent) {
                return;
            }

            // The hook runs while Parent still holds the old container, so overrides can compare
            // the old and new parents.
            this.BeforeAssociateToParent(container);
            this.Parent = container;
        }

        protected virtual void BeforeAssociateToParent(paXDContainer container)
        {
        }

        public override string NameColumn {
            get {
                return base.Properties["sName"].Value?.ToString();
            }
        }
    }
}
