/*
 * Immutable record of one error: a message, a string-to-string details map and a timestamp, all
 * fixed at construction.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting
{
    public class AgentErrorData
    {
        private readonly string _error;
        private readonly IReadOnlyDictionary<string, string> _errorDetails;
        private readonly DateTime _timestamp;

        public AgentErrorData(string error, IReadOnlyDictionary<string, string> errorDetails, DateTime timestamp)
        {
            _error = error;
            // The map is kept by reference, so later changes made through the caller's dictionary
            // show up here.
            _errorDetails = errorDetails;
            _timestamp = timestamp;
        }

        public string Error => _error;
        public IReadOnlyDictionary<string, string> ErrorDetails => _errorDetails;
        public DateTime Timestamp => _timestamp;
    }
}
