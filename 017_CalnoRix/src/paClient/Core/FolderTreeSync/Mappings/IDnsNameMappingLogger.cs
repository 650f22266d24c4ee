namespace paClient.Core.FolderTreeSync.Mappings
{
    /// <summary>
    /// Where a DNS name mapping reports which of its mapping records it applies and which it
    /// rejects.
    /// </summary>
    internal interface IDnsNameMappingLogger
    {
        void Debug(string message);

        void Warn(string message);
    }
}
