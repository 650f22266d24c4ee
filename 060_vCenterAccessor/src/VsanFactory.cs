/*
 * Chooses the vSAN data fetcher implementation for a requested data source and decides whether a
 * hypervisor extension type supports vSAN; the decision is logged at debug level when the type is
 * not supported.
 */
using log4net;
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using vCenterAccessor.VsanDataCollector;

namespace vCenterAccessor
{
    public static class VsanFactory
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only PSProvider returns a fetcher, and the property names are passed to it. MockUp and
        /// CSharp throw NotImplementedException, and any other value throws ArgumentException.
        /// </summary>
        public static IVsanFetcher GetVsanProvider(DataType type, params string[] properties)
        {
            switch (type)
            {
                case DataType.MockUp:
                    {
                        throw new NotImplementedException();
                    }
                case DataType.PSProvider:
                    {
                        return new VsanPSProvider(properties);
                    }
                case DataType.CSharp:
                    {
                        throw new NotImplementedException();
                    }
                default:
                    {
                        throw new ArgumentException();
                    }
            }
        }

        /// <summary>
        /// vSAN is only supported for VMware vSphere (VC based hypervisor)
        /// 
        /// Extension Types
        ///  0 = VMWare vSphere   which is VC controlled hypervisor
        /// </summary>
        /// <returns>True if it is VMware vSphere, false otherwise.</returns>
        public static bool IsVsanSupportedForHypervisor(int extensionType)
        {
            // For example, extension type 0 gives true, while 1 gives false and writes a debug log
            // entry.
            bool isVsan = extensionType == 0;
            if (extensionType != 0)
            {
                Logger.Debug(string.Format("vSAN is not supported for hypervisor extension type {0}. vSAN is only available for VMware vSphere (type {1}).", extensionType, 0));
            }

            return isVsan;
        }
    }
}
