/*
 * Maps a REST base-VM record onto a MachineInfo. It copies the path and the operating-system
 * display name and turns the operating-system value into text. A null record is logged as a
 * warning and yields null.
 */
using System;
using log4net;
using ZalriVio.Horizon.API;

namespace HorizonDataServices
{
    internal class BaseVmConverter : IConverter<MachineInfo, ZalriVio.Horizon.API.Rest.BaseVMInfo>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.BaseVmConverter");

        public MachineInfo Convert(ZalriVio.Horizon.API.Rest.BaseVMInfo vm)

        {
            if (vm == null)
            {
                m_log.Warn("BaseVMInfoV2 is null, cannot convert to BaseVmInfo object.");
                return null;
            }

            return new MachineInfo {Path = vm.Path, OperatingSystemDisplayName = vm.OperatingSystemDisplayName, OperatingSystem = vm.OperatingSystem.ToString() };
        }
    }
}
