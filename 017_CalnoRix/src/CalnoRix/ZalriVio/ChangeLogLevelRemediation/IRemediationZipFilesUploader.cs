namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation
{
    /// <summary>
    /// Zips the files of a remediation request and uploads them; the uploaders are driven through
    /// their own classes, so the contract names them only.
    /// </summary>
    public interface IRemediationZipFilesUploader
    {
    }
}
