/*
 * Carries a slider's new integer value with its change event.
 */
using System;

namespace paConsole.UI.StressSettings.AlertsSettings
{
    public class SliderValueChangedEventArgs:EventArgs
    {
        public int NewVal
        {
            get;
            set;
        }
    }
}
