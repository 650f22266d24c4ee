/*
 * Holds an error report for credentials sync: a message, node id, outdated credential ids and
 * error text.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{   
    public class ErrorCredentialsReporterData
    {
        public string Message { get; set; }
        public string NodeId { get; set; }
        public List<string> OutdatedCredentialsIds { get; set; }
        public string ErrorMessage { get; set; }
    }
}
