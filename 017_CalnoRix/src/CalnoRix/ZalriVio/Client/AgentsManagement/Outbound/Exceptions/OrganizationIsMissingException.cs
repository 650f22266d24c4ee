using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    /// <summary>
    /// Raised when the outbound security service does not know the organization of a token request. Carries the correlation id of the failed request.
    /// </summary>
    public class OrganizationIsMissingException : Exception
    {
        public OrganizationIsMissingException(Guid correlationId) : base($"The organization is missing. correlationId={correlationId}")
        {
            CorrelationId = correlationId;
        }

        public Guid CorrelationId { get; }
    }
}
