namespace Dashboards.Shared
{
    /// <summary>
    /// A provider that a dashboard reaches a machine through, known by its unique name.
    /// </summary>
    public interface IDashboardProvider
    {
        string UniqueName { get; }
    }
}
