/*
 * Kinds of trigger template: General, WebHook or ServiceNowIncident; Unknown is 0, so an unset
 * value reads as Unknown.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data
{
    [DataContract]
    public enum TriggerTemplateType
    {
        [EnumMember]
        Unknown,

        [EnumMember]
        General,

        [EnumMember]
        WebHook,

        [EnumMember]
        ServiceNowIncident
    }
}
