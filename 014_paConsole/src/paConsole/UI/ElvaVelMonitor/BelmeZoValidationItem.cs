namespace paConsole.UI.ElvaVelMonitor
{
    /// <summary>
    /// The item a BelmeZoValidator is created for.
    /// </summary>
    public class BelmeZoValidationItem
    {
    }
}
