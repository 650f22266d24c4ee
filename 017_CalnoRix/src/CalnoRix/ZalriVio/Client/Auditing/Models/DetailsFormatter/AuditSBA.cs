/*
 * Formats details as indented JSON with keys and values left as they are, and flags the audit
 * entry as holding JSON details.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Auditing.Models.DetailsFormatter
{
    public class AuditSBA : IDetailsFormatter
    {
        public AuditSBA()
        {
            
        }

        public string FormatDetails(Dictionary<string, object> details,CalnoRix.Core.Auditing.AuditEntry message)
        {
            message.IsDetaildJson = true;
            return JsonConvert.SerializeObject(details, Formatting.Indented);
        }
    }
}
