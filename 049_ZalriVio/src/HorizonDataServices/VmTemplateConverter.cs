/*
 * Copies the operating system value and its display name from a VmTemplate into a new GuestOsInfo,
 * implementing IConverter for that pair of types.
 */
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Rest;
using log4net;

namespace HorizonDataServices
{
    class VmTemplateConverter : IConverter<GuestOsInfo, VmTemplate>
    {
        private static readonly ILog Log = LogManager.GetLogger("ZalriVio.Horizon.API.VmTemplateConverter");

        public GuestOsInfo Convert(VmTemplate vm)
        {
            if (vm == null)
            {
                Log.Warn("VmTemplate is null, cannot convert to BaseVmInfo object.");
                // A null template is logged rather than thrown, so callers must check the result
                // for null.
                return null;
            }
            return new GuestOsInfo
            {
                OperatingSystem = vm.OperatingSystem,
                OperatingSystemDisplayName = vm.OperatingSystemDisplayName
            };
        }

    }
}
