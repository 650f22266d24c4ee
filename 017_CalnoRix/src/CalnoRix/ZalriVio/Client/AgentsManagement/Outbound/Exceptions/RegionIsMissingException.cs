using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    /// <summary>
    /// Raised when the outbound security service has no region for a token request. Carries the correlation id of the failed request.
    /// </summary>
    public class RegionIsMissingException : Exception
    {
        public RegionIsMissingException(Guid correlationId) : base($"The region is missing. correlationId={correlationId}")
        {
            CorrelationId = correlationId;
        }

        public Guid CorrelationId { get; }
    }
}
