namespace Dashboards.Shared
{
    /// <summary>
    /// A completed dashboard operation as its handlers see it: the data its requests shared.
    /// </summary>
    public interface IDashboardOperationRequest
    {
        OperationPersistentData PersistentData { get; }
    }
}
