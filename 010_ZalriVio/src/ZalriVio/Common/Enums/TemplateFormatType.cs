/*
 * Template formats by data contract: General 0, WebHook 1.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{
    [DataContract]
    public enum TemplateFormatType
    {
        [EnumMember]
        General = 0,
        [EnumMember]
        WebHook = 1
    }
}
