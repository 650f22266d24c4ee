// Namespaces that the incidents library's assembly-version holder imports but none of whose
// classes it uses: declared so that those imports resolve.
namespace Lorlevo2.SmartScriptsLib
{
}
namespace ZalriVio.EuemIncidents.BusinessEntities
{
}
