namespace CalnoRix.ZalriVio.IncidentsViewer.DataManger
{
    /// <summary>
    /// The base of the incidents viewer's builders (of groups, types and instances); the builders
    /// take nothing from it yet.
    /// </summary>
    public class IncidentsBuilderBase
    {
    }
}
