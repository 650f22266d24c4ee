// A namespace that the streaming field formatters import but none of whose classes they use:
// declared so that the import resolves.
namespace CalnoRix.ZalriVio.Client.Streaming.Converters.NumberConverters
{
}
// Namespaces that the streaming components and schema adapters files import but none of whose classes they use:
// declared so that those files are listed under the types they really miss.
namespace CalnoRix.ZalriVio.Client.DBEvent
{
}
namespace CalnoRix.ZalriVio.Client.Streaming.Schemas
{
}
