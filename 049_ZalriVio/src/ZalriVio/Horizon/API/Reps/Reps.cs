// Namespace that 019's Horizon objects import; nothing of it is used there.
namespace ZalriVio.Horizon.API.Reps
{
}
