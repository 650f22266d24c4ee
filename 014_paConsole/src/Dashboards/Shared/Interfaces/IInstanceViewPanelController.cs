namespace Dashboards.Shared.Interfaces
{
    /// <summary>
    /// The controller side of a dashboard's instance view, as the file system view
    /// (InstanceViewPanel) implements it. No caller asks it for anything through this interface
    /// yet, so it declares no member.
    /// </summary>
    public interface IInstanceViewPanelController
    {
    }
}
