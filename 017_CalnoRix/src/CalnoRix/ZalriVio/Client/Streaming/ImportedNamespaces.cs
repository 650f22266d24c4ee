// A namespace that the streaming field formatters import but none of whose classes they use:
// declared so that the import resolves.
namespace CalnoRix.ZalriVio.Client.Streaming.Converters.NumberConverters
{
}
