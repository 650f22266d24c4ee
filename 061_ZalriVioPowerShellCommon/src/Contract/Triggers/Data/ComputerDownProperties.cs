/*
 * Describes a computer-down trigger by the list of reasons it covers and a TriggerMdt time span,
 * both required when deserialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Helpers;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class ComputerDownProperties
    {
        [DataMember(IsRequired = true)] public List<ComputerDownReason> Reasons { get; set; }

        [DataMember(IsRequired = true)] public TimeSpan TriggerMdt { get; set; }

        /// <summary>
        /// Overrides ToString to render the settings as JSON.
        /// </summary>
        public override string ToString()
        {
            return JsonConvertHelper.SerializeObject(this);
        }
    }
}
