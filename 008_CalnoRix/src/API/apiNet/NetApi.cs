using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace CalnoRix.API.apiNet
{
    /// <summary>
    /// NetServerEnum of netapi32: the machines (or, with SV_TYPE_DOMAIN_ENUM, the domains) that
    /// the browser service of a domain lists.
    /// </summary>
    internal static class NetApi
    {
        internal const uint MAJOR_VERSION_MASK = 0x0F;
        private const int MAX_PREFERRED_LENGTH = -1;
        private const int NERR_Success = 0;
        private const int ERROR_MORE_DATA = 234;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SERVER_INFO_101
        {
            public uint sv101_platform_id;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string sv101_name;
            public uint sv101_version_major;
            public uint sv101_version_minor;
            public uint sv101_type;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string sv101_comment;
        }

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetServerEnum(string servername, int level, out IntPtr bufptr, int prefmaxlen,
            out int entriesread, out int totalentries, uint servertype, string domain, IntPtr resume_handle);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);

        /// <summary>
        /// The entries of the given types in the domain (the machine's own domain when null).
        /// </summary>
        internal static List<SERVER_INFO_101> ServerEnum(SV_101_TYPES types, string domain)
        {
            IntPtr buffer;
            int read, total;
            int status = NetServerEnum(null, 101, out buffer, MAX_PREFERRED_LENGTH, out read, out total, (uint)types, domain, IntPtr.Zero);
            try
            {
                if (status != NERR_Success && status != ERROR_MORE_DATA)
                    throw new Win32Exception(status);
                var result = new List<SERVER_INFO_101>(read);
                int size = Marshal.SizeOf(typeof(SERVER_INFO_101));
                for (int i = 0; i < read; i++)
                    result.Add((SERVER_INFO_101)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(SERVER_INFO_101)));
                return result;
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                    NetApiBufferFree(buffer);
            }
        }
    }
}
