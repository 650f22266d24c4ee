/*
 * Groups fixed string values under nested static classes, each holding one or a few names: a
 * transfer kind, data-transfer meter names, network meter names, a routing preference label and a
 * compute provider name.
 */
namespace App
{
    /// <summary>
    /// The fields are static readonly rather than const, so they cannot serve as switch case labels
    /// or attribute arguments.
    /// </summary>
    internal static class CostConstants
    {
        internal static class IntercontinentalTransferNames
        {
            internal static readonly string Intercontinental = "Intercontinental";
        }
        internal static class DataTransferMeterNames
        {
            internal static readonly string IntraRegionIngress = "Intra-Region Ingress";
            internal static readonly string IntraRegionEgress = "Intra-Region Egress";
            internal static readonly string StandardDataTransferOut = "Standard Data Transfer Out";
            internal static readonly string StandardDataTransferIn = "Standard Data Transfer In";
        }
        internal static class InterRegionNames
        {
            internal static readonly string InterRegion = "Inter-Region";
        }
        internal static class NetworkMeterNames
        {
            internal static readonly string Bandwidth = "Bandwidth";
            internal static readonly string VirtualNetwork = "Virtual Network";
        }
        internal static class RoutingPreferenceNames
        {
            internal static readonly string RtnPreferenceMgn = "Rtn Preference: MGN";
        }
        internal static class ComputeProviderNames
        {
            /// <summary>
            /// Stored in lower case, so matching against it needs the same case or a
            /// case-insensitive comparison.
            /// </summary>
            internal static readonly string MicrosoftCompute = "microsoft.compute";
        }
    }
}
