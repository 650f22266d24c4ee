/*
 * Lets a view host finish setting up its RDP, actions, events, controllers, security and incidents
 * views after construction; four of these take the control or view to wire in.
 */
using paConsole.UI.IncidentsViewer.Controls;
using paConsole.UI.SecurityPolicy;
using paConsole.UI.Views.Events;
using paConsole.UI.Views.RDP;

namespace paConsole.UI
{
    internal interface ILateInitial
    {
        // Late initialization
        void LateInitRDPView(IRDPControl oRDPControl);
        void LateInitActionsView();
        void LateInitEventsView(IEventsControl eventsControl);
        void LateInitControllersView();
        void LateInitSecurityView(ISecurityView securityView);
        void LateInitIncidentsView(IIncidentView incidentsView);
    }
}
