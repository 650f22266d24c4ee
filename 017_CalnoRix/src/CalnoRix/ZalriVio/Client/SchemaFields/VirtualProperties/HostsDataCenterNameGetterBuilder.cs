/*
 * Finds the name of the data center that holds a host record. BuildGetter keeps the host record
 * from a record-based cache context, and the private getter walks up the host's parent containers
 * until it reaches one marked as a datacenter.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    /// <summary>
    /// Definition:
    /// Return the name of the data center of the host
    /// </summary>
    public class HostsDataCenterNameGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                var record = rccc.Record as paHostRecord;

                return new DataCenterNameGetter(record);
            }

            return EmptyGetter.Empty;
        }

        private class DataCenterNameGetter : IPropertyGetter
        {
            private paHostRecord _record;

            public DataCenterNameGetter(paHostRecord record)
            {
                _record = record;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                // This will go up in hierarchy to find the right container.
                return GetDataCenterRecord(_record.Parent);
            }

            /// <summary>
            /// Recursive walk: it returns the name of the first container whose FolderType is
            /// Datacenter, and null if the chain runs out. For example, a host under a container
            /// that is not a datacenter, whose own parent is a Datacenter container named X,
            /// returns X after two steps.
            /// </summary>
            private string GetDataCenterRecord(paHypervisorHostContainter parent)
            {
                if (parent == null)
                    return null;

                // The global:: prefix reaches the enum in the top-level ZalriVio namespace, which
                // the nearby CalnoRix.ZalriVio namespace would otherwise hide.
                if(parent.FolderType == global::ZalriVio.Common.Enums.HFolderType.Datacenter)
                {
                    return parent.sName;
                }

                // If the parent is not a host container, the as cast yields null and the walk ends
                // with null.
                return GetDataCenterRecord(parent.Parent as paHypervisorHostContainter);
            }
        }
    }
}
