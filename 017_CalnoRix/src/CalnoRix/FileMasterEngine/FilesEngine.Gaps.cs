namespace CalnoRix.FileMasterEngine
{
    public partial class FilesEngine
    {
        /// <summary>
        /// The folder sizes of the engine's machines, as calculated and reported by them.
        /// </summary>
        private readonly FolderSizeManager folderSizeManager = new FolderSizeManager();

        /// <summary>
        /// The id the next batch of copy or move operations takes; each batch takes a fresh one.
        /// </summary>
        private int nextCollectionId;
    }
}
