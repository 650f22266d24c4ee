/*
 * Callbacks for initializing views after construction: the RDP, events, security and incidents
 * views receive their control objects, while the actions and controllers views take no argument.
 */
using paConsole.UI.IncidentsViewer.Controls;
using paConsole.UI.SecurityPolicy;
using paConsole.UI.Views.Events;
using paConsole.UI.Views.RDP;

namespace paConsole.UI.Internal
{
  internal interface ILateInitRequested
  {
    void LateInitRDPView(IRDPControl oRDPControl);

    void LateInitActionsView();

    void LateInitEventsView(IEventsControl eventsControl);

    void LateInitControllersView();

    void LateInitSecurityView(ISecurityView securityView);

    void LateInitIncidentsView(IIncidentView incidentsView);
  }
}
