/*
 * A stored trigger template: its id, name, type, source and body, all required when deserialized,
 * plus an optional subject that stays null when absent.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data
{
    [DataContract]
    public class TriggerTemplate
    {
        [DataMember(IsRequired = true)]
        public string Id { get; set; }

        [DataMember(IsRequired = true)]
        public string Name { get; set; }

        [DataMember(IsRequired = true)]
        public TriggerTemplateType Type { get; set; }

        [DataMember(IsRequired = true)]
        public TriggerTemplateSource Source { get; set; }

        [DataMember(IsRequired = false)]
        public string Subject { get; set; }

        [DataMember(IsRequired = true)]
        public string Body { get; set; }
    }
}
