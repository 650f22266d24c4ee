/*
 * Chooses the audit entry collection for a storage provider name: exactly
 * "GraylogDataStorageProvider" gets the Graylog pairing collection, any other name a plain
 * AuditEntryCollection.
 */
using System.Runtime.CompilerServices;
using FolderTreeSync;

namespace Auditing
{
    public class AuditEntryCollectionFactory : IAuditEntryCollectionFactory
    {
        public IAuditEntryCollection CreateCollection(string name)
        {
            return name == "GraylogDataStorageProvider"
                ? new GrayLogEntryCollection(new GrayLogEntryMatcher())
                : new AuditEntryCollection();
        }
    }
}
