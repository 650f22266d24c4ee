using System.Drawing;

namespace paConsole.UI.Instructions
{
    /// <summary>
    /// What a progress cell of the actions tree draws for one action: the bar colour, the
    /// progress value and the action's message.
    /// </summary>
    public class ProgressInfo
    {
        public Color Color { get; set; }

        public int Progress { get; set; }

        public string Message { get; set; }
    }
}
