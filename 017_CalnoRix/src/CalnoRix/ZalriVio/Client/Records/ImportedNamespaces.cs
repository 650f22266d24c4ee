// Namespaces that the records core's files import (the record base, the records store's
// interfaces, the repository record) but none of whose classes they use: declared so that those
// imports resolve.
namespace CalnoRix.ZalriVio.Client.ModelPrivateCloud
{
}
namespace CalnoRix.ZalriVio.EntityTypes
{
}
namespace CalnoRix.ZalriVio.LocalComputer
{
}
namespace CalnoRix.ZalriVio.Performance.Collector
{
}
namespace CalnoRix.ZalriVio.Schema.Data.SchemeIds
{
}
namespace LibCalnoRix.Core
{
}
