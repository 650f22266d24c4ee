/*
 * Notifies a control that the event view changed, passing a list of log strings.
 */
using System.Collections.Generic;

namespace paConsole.UI.Views.Events
{
    public interface IEventsControl
    {
        void EventViewChanged(List<string> logs);
    }
}
