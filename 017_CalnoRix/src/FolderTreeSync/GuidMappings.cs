/*
 * Converts between System.Guid and the protocol GUID made of two ulongs, Lo and Hi. Both
 * directions apply the same byte permutation, so a round trip restores the original value.
 */
using System;
using PRINENOR.Package;


namespace FolderTreeSync
{
    internal static class GuidMappings
    {
        /// <summary>
        /// Lo supplies the first eight Guid bytes, with its first four reversed and its next two
        /// pairs swapped. Hi supplies the last eight in order. Both directions rely on BitConverter
        /// using one byte order.
        /// </summary>
        public static System.Guid FromProtoGuid(this PRINENOR.Package.Guid guid)
        {
            var lo = BitConverter.GetBytes(guid.Lo);
            var hi = BitConverter.GetBytes(guid.Hi);
            return new System.Guid(new byte[]
            {
                lo[3], lo[2], lo[1], lo[0], lo[5], lo[4], lo[7], lo[6],
                hi[0], hi[1], hi[2], hi[3], hi[4], hi[5], hi[6], hi[7]
            });
        }

        public static PRINENOR.Package.Guid ToProtoGuid(this System.Guid guid)
        {
            var bytes = guid.ToByteArray();
            var lo = new byte[] { bytes[3], bytes[2], bytes[1], bytes[0], bytes[5], bytes[4], bytes[7], bytes[6] };
            var hi = new byte[] { bytes[8], bytes[9], bytes[10], bytes[11], bytes[12], bytes[13], bytes[14], bytes[15] };
            return new PRINENOR.Package.Guid
            {
                Lo = BitConverter.ToUInt64(lo, 0),
                Hi = BitConverter.ToUInt64(hi, 0)
            };
        }
    }
}
