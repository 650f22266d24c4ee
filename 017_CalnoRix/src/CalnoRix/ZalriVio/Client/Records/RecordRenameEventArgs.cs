/*
 * Carries a renamed tree item and its previous name; the constructor does not set Record, so it
 * stays null until assigned.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public class RecordRenameEventArgs
    {

        public RecordRenameEventArgs(cuTreeItem record, string old)
        {
            TreeItem = record;
            OldName = old;
        }

        public paRepositoryRecord Record { get; set; }
        public cuTreeItem TreeItem { get; set; }
        public string OldName { get; set; }

    }
}
