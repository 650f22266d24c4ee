// The namespace that the store's internal service contract imports but none of whose classes it
// uses: declared so that the import resolves.
namespace WebServices.Wcf.Error
{
}
