/*
 * Declares resource graph source items that name their namespaces, table and resource groups. Also
 * declares a VM power-state enum that is read and written as its EnumMember strings.
 */
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public interface IResourceGraphSourceItem : IAzureSourceItem
    {
        string[] Namespaces { get; }

        string Tablename { get; }

        string[] ResourceGroups { get; }
    }

    /// <summary>
    /// StringEnumConverter uses the EnumMember values, so Running round-trips as
    /// "PowerState/running".
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PowerState
    {
        [EnumMember(Value = "PowerState/unknown")]
        Unknown,

        [EnumMember(Value = "PowerState/running")]
        Running,

        [EnumMember(Value = "PowerState/deallocated")]
        Deallocated,

        [EnumMember(Value = "PowerState/deallocating")]
        Deallocating,

        [EnumMember(Value = "PowerState/starting")]
        Starting,

        [EnumMember(Value = "PowerState/stopped")]
        Stopped,
        
        [EnumMember(Value = "PowerState/stopping")]
        Stopping
    }

}
