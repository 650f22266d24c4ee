using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    /// <summary>
    /// Settings for writing dump results to disk.
    /// </summary>
    [DataContract]
    public class DumpToDiskTriggerActionSettings
    {
        /// <summary>
        ///     The default location path for dump to disk results. Usually the Administrator temp folder
        ///     %USERPROFILE%\AppData\Local\Temp\ZalriVio.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string LocationPath { get; set; }

        /// <summary>
        /// Starts as an empty list, so reading Types never hits null unless it is set to null.
        /// </summary>
        [DataMember(IsRequired = true)] public List<DumpViewType> Types { get; set; } = new List<DumpViewType>();
    }
}
