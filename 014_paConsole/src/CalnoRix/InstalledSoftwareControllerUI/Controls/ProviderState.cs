using Dashboards.Shared;

namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
    /// <summary>
    /// A machine (or user) of the dashboard and whether it could be reached, so the software grid
    /// can tell a machine without the software ("No") from one it knows nothing of (blank).
    /// </summary>
    public class ProviderState
    {
        public ProviderState(ProviderDescriptor provider, bool isAvailable)
        {
            Provider = provider;
            IsAvailable = isAvailable;
        }

        public ProviderDescriptor Provider { get; }

        public bool IsAvailable { get; }
    }
}
