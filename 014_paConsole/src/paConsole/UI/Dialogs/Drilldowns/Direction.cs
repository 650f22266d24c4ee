using ZalriVio.Common.Drilldowns;
using ZalriVio.Common.Drilldowns.Abstracts;
using ZalriVio.Common.Drilldowns.Interfaces;
using ZalriVio.Common.Drilldowns.Items;
using CalnoRix.Configuration.Abstractions;

namespace paConsole.UI.Dialogs.Drilldowns
{
    /// <summary>
    /// Up is 0 and Down is 1.
    /// </summary>
    internal enum Direction
    {
        Up,
        Down
    }
}
