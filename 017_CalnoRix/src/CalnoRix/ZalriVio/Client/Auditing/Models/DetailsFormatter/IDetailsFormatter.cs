/*
 * Contract that formats a details dictionary, together with its audit entry, into a string.
 */
using System.Collections.Generic;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client.Auditing.Models.DetailsFormatter
{
    public interface IDetailsFormatter
    {
        string FormatDetails(Dictionary<string, object> details, AuditEntry message);
    }
}
