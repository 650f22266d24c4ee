/*
 * Describes a session-state-change trigger by the state a session moves from and the state it
 * moves to, plus a TriggerMdt time span; ToString renders it as JSON.
 */
using System;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Helpers;
using CalnoRix.ZalriVio;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class SessionStateChangedProperties
    {
        [DataMember(IsRequired = true)] public e_SessionState ToState { get; set; }

        [DataMember(IsRequired = true)] public e_SessionState FromState { get; set; }

        [DataMember(IsRequired = true)] public TimeSpan TriggerMdt { get; set; }

        public override string ToString()
        {
            return JsonConvertHelper.SerializeObject(this);
        }
    }
}
