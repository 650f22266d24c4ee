// Namespaces that the computer collector imports; nothing of them is used there.
namespace ZalriVio.Horizon.DataObjects.DataObjects
{
}

namespace ZalriVio.Horizon.DataObjects.DRO
{
}
