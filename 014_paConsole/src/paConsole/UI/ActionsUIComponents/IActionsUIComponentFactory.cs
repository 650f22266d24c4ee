namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// The factory of the actions' input controls, as ActionsUIComponentFactory implements it. No
    /// caller asks it for anything through this interface yet, so it declares no member.
    /// </summary>
    public interface IActionsUIComponentFactory
    {
    }
}
