// Namespace that ConnectionInfo imports; nothing of it is used there.
namespace ZalriVio.Horizon.API.Remote
{
}
