namespace ClusterGateway.ResultCache;

/// <summary>
/// Decides whether the driver id a partition reports replaces the one the result holds.
/// </summary>
public interface IDriverIDResolver<T>
{
    bool ShouldChangeDriverID(T currentDriverID, T newDriverID);
}
