using System;
using System.Runtime.InteropServices;

namespace CalnoRix.API
{
    /// <summary>
    /// Lists the domains that this machine's domain trusts, directly or through the forest
    /// (DsEnumerateDomainTrusts of netapi32).
    /// </summary>
    public static class DomainLister
    {
        [Flags]
        public enum DS_DOMAIN_TRUST_TYPE : uint
        {
            DS_DOMAIN_IN_FOREST = 0x0001,
            DS_DOMAIN_DIRECT_OUTBOUND = 0x0002,
            DS_DOMAIN_TREE_ROOT = 0x0004,
            DS_DOMAIN_PRIMARY = 0x0008,
            DS_DOMAIN_NATIVE_MODE = 0x0010,
            DS_DOMAIN_DIRECT_INBOUND = 0x0020
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DS_DOMAIN_TRUSTS
        {
            [MarshalAs(UnmanagedType.LPTStr)]
            public string NetbiosDomainName;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string DnsDomainName;
            public uint Flags;
            public uint ParentIndex;
            public uint TrustType;
            public uint TrustAttributes;
            public IntPtr DomainSid;
            public Guid DomainGuid;
        }

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern uint DsEnumerateDomainTrusts(string ServerName, uint Flags, out IntPtr Domains, out uint DomainCount);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr Buffer);

        private const uint ERROR_SUCCESS = 0;

        /// <summary>
        /// The domains of the forest and those trusted from outside it, as seen from this machine.
        /// The DomainSid pointers are freed with the buffer and must not be read.
        /// </summary>
        public static DS_DOMAIN_TRUSTS[] GetTrustedDomains()
        {
            return GetTrustedDomains(null, (uint)(DS_DOMAIN_TRUST_TYPE.DS_DOMAIN_IN_FOREST | DS_DOMAIN_TRUST_TYPE.DS_DOMAIN_DIRECT_OUTBOUND));
        }

        public static DS_DOMAIN_TRUSTS[] GetTrustedDomains(string sServerName, uint uFlags)
        {
            IntPtr pDomains;
            uint uCount;

            uint uResult = DsEnumerateDomainTrusts(sServerName, uFlags, out pDomains, out uCount);
            if (uResult != ERROR_SUCCESS)
                throw new System.ComponentModel.Win32Exception((int)uResult);

            try
            {
                DS_DOMAIN_TRUSTS[] arrTrusts = new DS_DOMAIN_TRUSTS[uCount];
                int iSize = Marshal.SizeOf(typeof(DS_DOMAIN_TRUSTS));

                for (int i = 0; i < uCount; i++)
                {
                    arrTrusts[i] = (DS_DOMAIN_TRUSTS)Marshal.PtrToStructure(new IntPtr(pDomains.ToInt64() + i * iSize), typeof(DS_DOMAIN_TRUSTS));
                    arrTrusts[i].DomainSid = IntPtr.Zero;
                }

                return arrTrusts;
            }
            finally
            {
                NetApiBufferFree(pDomains);
            }
        }
    }
}
