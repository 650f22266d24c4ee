/*
 * Event data holding one settable trigger identifier string, which stays null until assigned and
 * is stored as given, without validation.
 */
namespace paConsole.UI.IncidentsViewer.Communication
{
    using System;

    public class OpenTriggerSettingsEvenArgs : EventArgs
    {
        public OpenTriggerSettingsEvenArgs()
        {
        }

        string triggerId;

        public string TriggerId
        {
            get
            {
                return triggerId;
            }
            set
            {
                triggerId = value;
            }
        }
    }
}
