/*
 * Kinds of alerts settings change: Add 0, Remove 1, Update 2.
 */
namespace paConsole.UI.StressSettings
{
    public enum AlertsSettingsChangeType
    {
        Add,
        Remove,
        Update
    }
}
