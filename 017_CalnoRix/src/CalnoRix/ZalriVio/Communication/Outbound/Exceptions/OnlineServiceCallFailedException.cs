using System;

namespace CalnoRix.ZalriVio.Communication.Outbound.Exceptions
{
    /// <summary>
    /// A call to an online service failed; the kinds of failure derive from it. The correlation
    /// id names the failed call, and the outbound server passes it on to the agent with the error.
    /// </summary>
    public class OnlineServiceCallFailedException : Exception
    {
        public OnlineServiceCallFailedException(Guid correlationId)
            : base($"Online service call has failed (correlation id {correlationId})")
        {
            CorrelationId = correlationId;
        }

        public Guid CorrelationId { get; }
    }
}
