using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    /// <summary>
    /// What <see cref="IPackageStorageInfo"/> returns about the packages stored on disk.
    /// </summary>
    [DataContract]
    public class PackageStorageInfo
    {
    }
}
