
/*
 * Single call that hands a view its incidents repository control.
 */
namespace paConsole.UI.IncidentsViewer.Controls
{
    public interface IIncidentView
    {
        void SetIncidentsRepository(ucIncidentsRepository tree);
    }
}
