namespace GarmeRo
{
    /// <summary>
    /// The console's main view, as its main form frmMain implements it. No caller asks it for
    /// anything through this interface yet, so it declares no member.
    /// </summary>
    public interface IConsoleMainView
    {
    }
}
