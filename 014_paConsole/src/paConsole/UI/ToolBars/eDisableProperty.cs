/*
 * Button kinds, and whether Visible or Enable is the property toggled.
 */
using DevComponents.DotNetBar;

namespace paConsole.UI.ToolBars
{
    public enum ButtonType
    {
        PushButton,
        Checkbox
    }

    public enum DisableProperty
    {
        Visible,
        Enable
    }
}
