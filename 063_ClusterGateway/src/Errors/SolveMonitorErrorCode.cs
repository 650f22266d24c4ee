namespace ClusterGateway.Errors;

/// <summary>
/// Error codes the gateway puts in QueryResult.ErrorCode; the values are those the monitor's
/// query API sends.
/// </summary>
public enum SolveMonitorErrorCode
{
    AcceptibaleDataLossThersholdCrossed = 4,
    FailedToCollectQueryData = 5,
    GeneralQueryFailure = 6,
    DataEmptyNoUpnPermissions = 11,
    DataEmptyObjectNotFound = 12
}
