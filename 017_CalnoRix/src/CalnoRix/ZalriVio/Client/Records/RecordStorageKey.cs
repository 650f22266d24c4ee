/*
 * Turns a record identifier into a storage key, giving empty for null.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public static class RecordStorageKey
    {
        public static string From(RecordIdentifier identifier)
        {
            return identifier?.ToString() ?? string.Empty;
        }
    }
}
