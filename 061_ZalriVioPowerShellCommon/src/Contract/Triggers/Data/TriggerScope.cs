/*
 * Lists the folders a trigger's scope includes and excludes, both required when deserialized;
 * ToString renders them as JSON.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Helpers;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class TriggerScope
    {
        [DataMember(IsRequired = true)] public List<string> IncludedFolders { get; set; }

        [DataMember(IsRequired = true)] public List<string> ExcludedFolders { get; set; }

        public override string ToString()
        {
            return JsonConvertHelper.SerializeObject(this);
        }
    }
}
