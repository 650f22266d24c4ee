// Stands in for the SplunkReporter library's IParameter: what a reporter (IManagerReporter) is
// started and updated with. Each reporter takes its own kind of parameters (Log4NetParams,
// SplunkParams) and reads them by their own members, so the interface has none.
namespace SplunkReporter
{
    public interface IParameter
    {
    }
}
