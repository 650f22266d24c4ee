using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    /// <summary>
    /// Raised when the outbound security service has no registration key for the organization of a token request. Carries the correlation id of the failed request.
    /// </summary>
    public class OrganizationRegistrrationKeyIsMissingException : Exception
    {
        public OrganizationRegistrrationKeyIsMissingException(Guid correlationId) : base($"The organization registration key is missing. correlationId={correlationId}")
        {
            CorrelationId = correlationId;
        }

        public Guid CorrelationId { get; }
    }
}
