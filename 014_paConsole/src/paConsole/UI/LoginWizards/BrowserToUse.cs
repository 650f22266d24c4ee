/*
 * Browser choice where None is 0, then Default, Chrome and Edge.
 */
namespace paConsole.UI.LoginWizards
{
    public enum BrowserToUse
    {
        None,
        Default,
        Chrome,
        Edge
    }
}
