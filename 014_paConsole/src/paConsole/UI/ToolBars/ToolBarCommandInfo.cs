using System;

namespace paConsole.UI.ToolBars
{
    /// <summary>
    /// One toolbar command as the designer edits it: the command object, whether its button is a
    /// push button or a checkbox, which property (Visible or Enable) switches it off, and the name
    /// of its custom event.
    /// </summary>
    public class ToolBarCommandInfo
    {
        public ToolBarCommandInfo()
        {
        }

        public ToolBarCommandInfo(Object command, ButtonType buttonType, DisableProperty disableProperty, String customEventName)
        {
            Command = command;
            ButtonType = buttonType;
            DisableProperty = disableProperty;
            CustomEventName = customEventName;
        }

        public Object Command { get; set; }

        public ButtonType ButtonType { get; set; }

        public DisableProperty DisableProperty { get; set; }

        public String CustomEventName { get; set; }
    }
}
