namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// A panel that extends an action's editor and carries an object for its host in Tag.
    /// </summary>
    public interface IActionEventHandlerExtention
    {
        object Tag { get; set; }
    }
}
