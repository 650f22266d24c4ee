namespace paConsole.UI.IncidentTriggers
{
    /// <summary>
    /// The values a trigger's Enabled number holds: 0 when disabled, 1 when enabled (a new
    /// trigger config starts at 1).
    /// </summary>
    public enum eTriggerState
    {
        Disabled = 0,
        Enabled = 1,
    }
}
