using System;
using Dashboards.Shared;
using CalnoRix.NTFSPermissions;
using CalnoRix.RegMasterShared;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The file system of one machine (or user profile) as the files dashboard works on it: its
    /// folders and files, copies, moves and distribution, sizes, attributes, permissions and
    /// searches, each as a call and (where the dashboard waits for many machines) as an
    /// asynchronous request.
    /// </summary>
    public interface IFileSystemProvider
    {
        ProviderDescriptor Description { get; }

        string GetAbsoulotePathFromRelativePath(string relativePath);

        ProviderFolderInfo[] GetFolders(RequestFilesOrFolders req);
        ActionResultValue CreateFolder(string path);
        ActionResultValue DeleteFolder(string folderName);
        ActionResultValue CopyFolder(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo);
        ActionResultValue MoveFolder(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo);
        ActionResultValue RenameFolder(string sourcePath, string targetPath);
        ActionResultValue RenameFile(string sourcePath, string targetPath);

        void GetFoldersAsync(AsyncOperationRequest<IFileSystemProvider> request, RequestFilesOrFolders req);
        void CreateFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string path);
        void DeleteFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string folderName);
        void CopyFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo);
        void StopCopyOperation(int operationId);
        void StopThisProviderCopyOperation();
        void MoveFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo);
        void RenameFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath);
        void RenameFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath);

        void GetFolderSizeAsync(AsyncOperationRequest<IFileSystemProvider> request, FolderSizeRequest sizeRequest);
        event EventHandler<FolderSizeRetrivedEventArgs> SizeRetrived;
        void StopAllRetrivedFolderSize();
        void StopRetrivedFolderSize(string path);
        void GetSecurityInfoAsync(AsyncOperationRequest<IFileSystemProvider> request, string path);

        ProviderFileInfo[] GetFiles(RequestFilesOrFolders req);
        ActionResultValue CopyFile(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo);
        ActionResultValue DeleteFile(string path);
        ActionResultValue MoveFile(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo);
        void GetFilesAsync(AsyncOperationRequest<IFileSystemProvider> request, RequestFilesOrFolders req);
        void CopyFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo);
        void DeleteFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string path);
        void MoveFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo);

        ActionResultValue Distribute(string absoluteSourcePath, string relativeTargetPath, FileSystemCopyInfo copyInfo);
        ActionResultValue Gather(GatherRequest gatherRequest);
        void DistributeAsync(AsyncOperationRequest<IFileSystemProvider> request, string absoluteSourcePath, string relativeTargetPath, FileSystemCopyInfo copyInfo);
        void GatherAsync(AsyncOperationRequest<IFileSystemProvider> request, GatherRequest gatherRequest);

        ActionResultValue SetAttributes(string path, System.IO.FileAttributes[] attributes);
        ActionResultValue ShowProperties(string path);
        FileSystemSecurityDescriptor GetSecurityInfo(string path);
        ActionResultValueEx GetFolderSize(FolderSizeRequest request);
        ActionResultValueEx SetPermission(NTFSPermissionSet permission);
        ActionResultValue SetOwner(string path, bool isFile, string sid);
        void SetAttributesAsync(AsyncOperationRequest<IFileSystemProvider> request, string path, System.IO.FileAttributes[] attributes);
        void ShowPropertiesAsync(AsyncOperationRequest<IFileSystemProvider> request, string path);
        void SetPermissionAsync(AsyncOperationRequest<IFileSystemProvider> request, NTFSPermissionSet permission);
        void StopMigrateOperation(string path);
        void StopAllMigrateOperation();
        void SetOwnerAsync(AsyncOperationRequest<IFileSystemProvider> request, string path, bool isFile, string sid);

        void StartSearch(FileSystemSearchRequest request);
        void FindNext();
        void StopSearch();
        event EventHandler<SearchResultFoundEventArgs> SearchResultFound;
        event EventHandler<SearchEndedEventArgs> SearchEnded;
    }
}
