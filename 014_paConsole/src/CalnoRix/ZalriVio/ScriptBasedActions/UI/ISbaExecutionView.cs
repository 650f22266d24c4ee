namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    /// <summary>
    /// A view of a script-based action's execution settings; SBAArgumentsSettingsControl
    /// implements it, passing Tag through to its own.
    /// </summary>
    public interface ISbaExecutionView
    {
        object Tag { get; set; }
    }
}
