// Namespaces that the incidents library's assembly-version holder and its incidents schema import
// but none of whose classes they use: declared so that those imports resolve.
namespace Lorlevo2.SmartScriptsLib
{
}
namespace ZalriVio.EuemIncidents.BusinessEntities
{
}
namespace CalnoRix.ZalriVio.IncidentsViewer
{
}
namespace CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses
{
}
