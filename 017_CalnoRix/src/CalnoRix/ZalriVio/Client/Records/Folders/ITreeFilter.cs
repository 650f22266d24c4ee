/*
 * Decides which tree items become records and which connections and record ids are assigned.
 */
namespace CalnoRix.ZalriVio.Client.Records.Folders
{
    public interface ITreeFilter
    {
        bool ShouldCreateRecord(cuTreeItem item);
        bool IsExtensionConnectionAssigned(Client.InformationSources.IExtensionConnectionRecord conn);
        bool IsRecordAssigned(string recordID);
    }
}
