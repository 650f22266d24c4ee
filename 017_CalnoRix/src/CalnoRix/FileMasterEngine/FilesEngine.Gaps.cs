using System;
using libCalnoRixCommon.CalnoRix.Threading;
using log4net;
using CalnoRix.FileMasterShared;

namespace CalnoRix.FileMasterEngine
{
    public partial class FilesEngine
    {
        private static readonly ILog log = LogManager.GetLogger(nameof(FilesEngine));

        /// <summary>
        /// The folder sizes of the engine's machines, as calculated and reported by them.
        /// </summary>
        private readonly FolderSizeManager folderSizeManager = new FolderSizeManager();

        /// <summary>
        /// The id the next batch of copy or move operations takes; each batch takes a fresh one.
        /// </summary>
        private int nextCollectionId;

        /// <summary>
        /// The id the next ACL migration takes; each migration takes a fresh one.
        /// </summary>
        private int migrateIdCounter;

        /// <summary>
        /// The request of the current search, sent to every provider that takes part in it.
        /// </summary>
        private FileSystemSearchRequest searchRequest;

        /// <summary>
        /// Told when the last provider of the current search has finished.
        /// </summary>
        private EventHandler searchEndedHandler;

        /// <summary>
        /// Told when no provider could start the search.
        /// </summary>
        private EventHandler searchFailedHandler;

        /// <summary>
        /// Told of the matches a provider found for the current search.
        /// </summary>
        private EventHandler<SearchItemFoundEventArgs> searchItemFoundHandler;

        /// <summary>
        /// Applies the folder sizes the providers report, one at a time on its own thread, so
        /// provider callbacks never wait for the size manager.
        /// </summary>
        private readonly sxBackgroundWorker backgroundWorker = CreateStartedWorker();

        private static sxBackgroundWorker CreateStartedWorker()
        {
            sxBackgroundWorker worker = new sxBackgroundWorker();
            worker.Start();
            return worker;
        }

        /// <summary>
        /// Raised when a machine's provider cannot be reached, with the cause attached.
        /// </summary>
        public event EventHandler<ProviderUnavailableEventArgs> ProviderUnavailable;

        private void OnProviderUnavailable(ProviderUnavailableEventArgs e)
        {
            ProviderUnavailable?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when an action on the machines' files or folders has completed, with the result
        /// of each machine.
        /// </summary>
        public event EventHandler<ActionResultArgs> ActionCompleted;

        private void OnActionCompleted(ActionResultArgs e)
        {
            ActionCompleted?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when the providers have begun calculating a folder size, with the absolute
        /// paths of those that began.
        /// </summary>
        public event EventHandler<FolderSizeEventArgs> FolderSizeIsCalculating;

        private void OnFolderSizeStarted(FolderSizeEventArgs e)
        {
            FolderSizeIsCalculating?.Invoke(this, e);
        }

        /// <summary>
        /// Raised once for the path when the calculation of a folder size was stopped.
        /// </summary>
        public event EventHandler<FolderSizeEventArgs> FolderSizeAbortedCalculating;

        private void OnFolderSizeStopped(FolderSizeEventArgs e)
        {
            FolderSizeAbortedCalculating?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when one provider has finished calculating a folder size, or failed to.
        /// </summary>
        public event EventHandler<FolderSizeEventArgs> ProviderFolderSizeFinished;

        private void OnFolderSizeFinished(FolderSizeEventArgs e)
        {
            ProviderFolderSizeFinished?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when setting the attributes of a folder has completed, with the result of each
        /// machine.
        /// </summary>
        public event EventHandler<ActionResultArgs> SetAttributeFolderFinished;

        private void OnSetFolderAttributesActionReceived(ActionResultArgs e)
        {
            SetAttributeFolderFinished?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when setting the attributes of a file has completed, with the result of each
        /// machine.
        /// </summary>
        public event EventHandler<ActionResultArgs> SetAttributeFileFinished;

        private void OnSetFileAttributesActionReceived(ActionResultArgs e)
        {
            SetAttributeFileFinished?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when a folder deletion that is part of a multiple deletion has completed; a
        /// single deletion goes to the single-action event instead.
        /// </summary>
        public event EventHandler<ActionResultArgs> MultiFolderDeletedCompleted;

        private void OnMultiFileControllerActionReceived(ActionResultArgs e)
        {
            MultiFolderDeletedCompleted?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when an ACL migration starts, with its id, the permission set and the machines.
        /// </summary>
        public event EventHandler<FileSystemMigrateAclEventArgs> FileSystemMigrateAcl;

        private void OnOperationForMigrateAclStarted(FileSystemMigrateAclEventArgs e)
        {
            FileSystemMigrateAcl?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when an ACL migration has completed, with its id and each machine's results.
        /// </summary>
        public event EventHandler<FileSystemMigrateAclEventArgs> MigrateEnded;

        private void OnOperationForMigrateAclCompleted(FileSystemMigrateAclEventArgs e)
        {
            MigrateEnded?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when the test of a machine's file system has completed, with its results.
        /// </summary>
        public event EventHandler<TestFileSystemCompletedEventArgs> TestFileSystemCompleted;

        private void OnTestFileSystemCompleted(TestFileSystemResults results)
        {
            TestFileSystemCompleted?.Invoke(this, new TestFileSystemCompletedEventArgs(results));
        }

        /// <summary>
        /// Raised for each machine just before its folders are asked for, with the listed path.
        /// </summary>
        public event EventHandler<DirectoriesRetrievedEventArgs> FoldersRetrievedStarted;

        private void OnDirectriesRetrieving(DirectoriesRetrievedEventArgs e)
        {
            FoldersRetrievedStarted?.Invoke(this, e);
        }

        /// <summary>
        /// Raised for each machine when its folders have been listed, or the listing failed.
        /// </summary>
        public event EventHandler<DirectoriesRetrievedEventArgs> FoldersRetrievedEnded;

        private void OnDirectriesRetrieved(DirectoriesRetrievedEventArgs e)
        {
            FoldersRetrievedEnded?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when the folders of all the machines have been listed, with the merged listing.
        /// </summary>
        public event EventHandler<DirectoriesRetrievedEventArgs> FoldersRetrieved;

        private void GetFoldersAsync_InvokeSyncSuccessful(GetFoldersResults results)
        {
            FoldersRetrieved?.Invoke(this, new DirectoriesRetrievedEventArgs(results));
        }

        /// <summary>
        /// Raised for each machine just before its files are asked for, with the listed path.
        /// </summary>
        public event EventHandler<FilesRetrievedEventArgs> FilesRetrievedStarted;

        private void OnFilesRetrieving(FilesRetrievedEventArgs e)
        {
            FilesRetrievedStarted?.Invoke(this, e);
        }

        /// <summary>
        /// Raised for each machine when its files have been listed, or the listing failed.
        /// </summary>
        public event EventHandler<FilesRetrievedEventArgs> FilesRetrievedEnded;

        private void OnFilesRetrieved(FilesRetrievedEventArgs e)
        {
            FilesRetrievedEnded?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when the files of all the machines have been listed, with the merged listing.
        /// </summary>
        public event EventHandler<FilesRetrievedEventArgs> FilesRetrieved;

        private void OnFilesByInstanceRetrieved(GetFilesResults results)
        {
            FilesRetrieved?.Invoke(this, new FilesRetrievedEventArgs(results));
        }
    }
}
