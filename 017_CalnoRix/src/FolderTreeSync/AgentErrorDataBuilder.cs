/*
 * Fluent builder that collects optional error details under fixed keys for an error record.
 */
using System.Collections.Generic;

namespace FolderTreeSync
{
    internal class AgentErrorDataBuilder
    {
        private readonly Dictionary<string, string> _errorDetails = new Dictionary<string, string>();

        public AgentErrorDataBuilder WithStackTrace(string methodStackTrace)
        {
            // Null or empty input is ignored; a repeated call overwrites the earlier value under
            // the same key.
            if (!string.IsNullOrEmpty(methodStackTrace))
            {
                _errorDetails["stack_trace"] = methodStackTrace;
            }

            return this;
        }

        public AgentErrorDataBuilder WithExceptionMessage(string exceptionMessage)
        {
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                _errorDetails["exception_message"] = exceptionMessage;
            }

            return this;
        }

        public IReadOnlyDictionary<string, string> Build()
        {
            // Returns the builder's own dictionary, not a copy, so further With calls change what
            // was already returned.
            return _errorDetails;
        }
    }
}
