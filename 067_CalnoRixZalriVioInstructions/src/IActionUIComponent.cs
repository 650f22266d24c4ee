using System.Drawing;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The control in which the console asks the user for an action's properties: it is filled
    /// from the action's property bag, shows the settings, validates them and writes them back.
    /// </summary>
    public interface IActionUIComponent
    {
        Image Image { get; }

        void InitFormPropertyBag(InitActionUIArgs args);

        void SetProperties(ActionConfig oActionConfig);

        bool ValidateProperties(ActionConfig oActionConfig);
    }
}
