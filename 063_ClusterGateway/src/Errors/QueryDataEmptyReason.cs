namespace ClusterGateway.Errors;

/// <summary>
/// Why a partition returned no records.
/// </summary>
public enum QueryDataEmptyReason
{
    NoData,
    Permissions,
    NotFound,
    InitContinualQuery
}
