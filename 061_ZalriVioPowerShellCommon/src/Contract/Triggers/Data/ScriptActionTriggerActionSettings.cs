/*
 * Settings of a script action run by a trigger: its id, type and name, whether to send its output,
 * and a mail address.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class ScriptActionTriggerActionSettings
    {
        [DataMember(IsRequired = true)] public string ActionId { get; set; }

        [DataMember(IsRequired = true)] public string ActionType { get; set; }

        [DataMember(IsRequired = true)] public string ActionName { get; set; }

        [DataMember(IsRequired = true)] public bool SendOutPut { get; set; }

        [DataMember(IsRequired = true)] public string MailAddress { get; set; }
        /// <summary>
        /// The only optional member; left null when absent.
        /// </summary>
        [DataMember(IsRequired = false)] public string Modifier { get; set; }
    }
}
