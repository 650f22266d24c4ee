/*
 * Event arguments that report whether a global aggregation run failed or completed, each carrying
 * that run's correlation identifier; the failure variant also holds the exception.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Events {
  public class GlobalAggregationFailedEventArgs: EventArgs {

    public GlobalAggregationFailedEventArgs(Guid correlationId, Exception exception) {
      this.CorrelationId = correlationId;
      // A null exception is rejected here, so failure handlers can read Exception without checking
      // for null.
      this.Exception = exception ?? throw new ArgumentNullException(nameof(exception));
    }

    public Guid CorrelationId { get; }

    public Exception Exception { get; }
  }

  public class GlobalAggregationCompletedEventArgs: EventArgs {

    public GlobalAggregationCompletedEventArgs(Guid correlationId) {
      this.CorrelationId = correlationId;
    }

    public Guid CorrelationId { get; }
  }
}
