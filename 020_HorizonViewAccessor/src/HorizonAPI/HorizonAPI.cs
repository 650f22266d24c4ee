// Namespace that IHorizonApiRunner imports; the Services it names are HorizonViewAccessor.Services.
namespace HorizonAPI
{
}
