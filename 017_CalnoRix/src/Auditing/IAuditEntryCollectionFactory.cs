/*
 * Creates an IAuditEntryCollection from a name string.
 */
namespace Auditing
{
    public interface IAuditEntryCollectionFactory
    {
        IAuditEntryCollection CreateCollection(string name);
    }
}
