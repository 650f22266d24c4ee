namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The provider factory the files dashboard uses, set by the program that hosts it.
    /// </summary>
    public static class FilesProvider
    {
        public static IFilesDashboardProvider Provider { get; set; }
    }
}
