
/*
 * Internal Up or Down choice, visible only inside this assembly; Up is 0.
 */
namespace paConsole.UI.Dialogs.Drilldowns
{
    internal enum Direction
    {
        Up,
        Down
    }
}
