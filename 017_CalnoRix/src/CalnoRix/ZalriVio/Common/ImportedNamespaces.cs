// Namespaces of the product's common library that files import: declared so that those imports
// resolve.
namespace CalnoRix.ZalriVio.Common.Data
{
}
namespace CalnoRix.ZalriVio.Common.Enums
{
}
namespace CalnoRix.ZalriVio.Common.Extensions
{
}
namespace CalnoRix.ZalriVio.Common.ExternalDependency
{
}
namespace CalnoRix.ZalriVio.Common.IncidentAggregation.Util
{
}
namespace CalnoRix.ZalriVio.Common.Interface.JSONStoreManagement
{
}
namespace CalnoRix.ZalriVio.Common.Interfaces
{
}
namespace CalnoRix.ZalriVio.Common.Json
{
}
namespace CalnoRix.ZalriVio.Common.Lib.Components.Callback
{
}
namespace CalnoRix.ZalriVio.Common.Mapping
{
}
namespace CalnoRix.ZalriVio.Common.Serialization
{
}
namespace CalnoRix.ZalriVio.Common.Telemetry
{
}
namespace CalnoRix.ZalriVio.Common.TriggerInstructions
{
}
namespace CalnoRix.ZalriVio.Common.Utils
{
}
namespace CalnoRix.ZalriVio.CommonExtensions
{
}
