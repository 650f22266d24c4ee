/*
 * Exposes a folder record's connection error as a property that can be both read and written.
 * BuildGetter wraps the record from a record-based cache context in an accessor that acts as both
 * getter and setter. Both directions reach the error only through the IExtensionConnectionRecord
 * interface on the folder record.
 */
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using ZalriVio.ServiceDiscovery.Common;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    public class FolderConnectionErrorGetterBuilder : IPropertyGetterBuilder
    {
        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (!(context is RecordCacheCreationContext rccc))
                return EmptyGetter.Empty;

            // The raw record is passed through, and the accessor itself narrows it to a folder
            // record.
            return new ConnectionErrorAccessor(rccc.Record);
        }

        private class ConnectionErrorAccessor : IPropertyGetter, IPropertySetter
        {
            private paFolderRecord _record;

            /// <summary>
            /// Any record that is not a folder becomes null, which makes reads return null and
            /// writes do nothing.
            /// </summary>
            public ConnectionErrorAccessor(paRecord record)
            {
                _record = record as paFolderRecord;
            }

            public object GetPropertyValue()
            {
                if(_record == null)
                    return null;

                // Check if error was assigned to the system itself
                var extRecord = _record as IExtensionConnectionRecord;

                if (extRecord != null)
                    return extRecord.ConnectionError;

                // A folder without the extension interface gives an empty string rather than null,
                // which keeps it apart from the case where no folder record exists.
                return string.Empty;
            }

            public void SetPropertyValue(object value)
            {
                if(_record != null)
                {
                    // Check if error was assigned to the system itself
                    var extRecord = _record as IExtensionConnectionRecord;

                    // Any value that is not a string is stored as null because of the as string
                    // cast.
                    if (extRecord != null)
                        extRecord.ConnectionError = value as string;
                }
            }
        }
    }
}
