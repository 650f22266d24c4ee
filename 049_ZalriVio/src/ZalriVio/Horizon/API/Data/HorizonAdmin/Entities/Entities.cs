// Namespace that the connection server collector imports; nothing of it is used there.
namespace ZalriVio.Horizon.API.Data.HorizonAdmin.Entities
{
}
