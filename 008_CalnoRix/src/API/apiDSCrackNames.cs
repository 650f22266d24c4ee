using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace CalnoRix.API
{
    /// <summary>
    /// Converts directory object names from one format to another on a domain controller of the
    /// given domain (DsBind and DsCrackNames of ntdsapi).
    /// </summary>
    public static class apiDSCrackNames
    {
        [Flags]
        public enum DS_NAME_FLAGS
        {
            DS_NAME_NO_FLAGS = 0x0,
            DS_NAME_FLAG_SYNTACTICAL_ONLY = 0x1,
            DS_NAME_FLAG_EVAL_AT_DC = 0x2,
            DS_NAME_FLAG_GCVERIFY = 0x4,
            DS_NAME_FLAG_TRUST_REFERRAL = 0x8
        }

        public enum DS_NAME_FORMAT
        {
            DS_UNKNOWN_NAME = 0,
            DS_FQDN_1779_NAME = 1,
            DS_NT4_ACCOUNT_NAME = 2,
            DS_DISPLAY_NAME = 3,
            DS_UNIQUE_ID_NAME = 6,
            DS_CANONICAL_NAME = 7,
            DS_USER_PRINCIPAL_NAME = 8,
            DS_CANONICAL_NAME_EX = 9,
            DS_SERVICE_PRINCIPAL_NAME = 10,
            DS_SID_OR_SID_HISTORY_NAME = 11,
            DS_DNS_DOMAIN_NAME = 12
        }

        public enum DS_NAME_ERROR
        {
            DS_NAME_NO_ERROR = 0,
            DS_NAME_ERROR_RESOLVING = 1,
            DS_NAME_ERROR_NOT_FOUND = 2,
            DS_NAME_ERROR_NOT_UNIQUE = 3,
            DS_NAME_ERROR_NO_MAPPING = 4,
            DS_NAME_ERROR_DOMAIN_ONLY = 5,
            DS_NAME_ERROR_NO_SYNTACTICAL_MAPPING = 6,
            DS_NAME_ERROR_TRUST_REFERRAL = 7
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DS_NAME_RESULT_ITEM
        {
            public DS_NAME_ERROR status;
            public string pDomain;
            public string pName;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DS_NAME_RESULT
        {
            public uint cItems;
            public IntPtr rItems;
        }

        [DllImport("ntdsapi.dll", CharSet = CharSet.Unicode)]
        private static extern uint DsBind(string DomainControllerName, string DnsDomainName, out IntPtr phDS);

        [DllImport("ntdsapi.dll", CharSet = CharSet.Unicode)]
        private static extern uint DsUnBind(ref IntPtr phDS);

        [DllImport("ntdsapi.dll", CharSet = CharSet.Unicode)]
        private static extern uint DsCrackNames(IntPtr hDS, DS_NAME_FLAGS flags, DS_NAME_FORMAT formatOffered, DS_NAME_FORMAT formatDesired, uint cNames, string[] rpNames, out IntPtr ppResult);

        [DllImport("ntdsapi.dll")]
        private static extern void DsFreeNameResult(IntPtr pResult);

        /// <summary>
        /// One result item per name given, in the same order.
        /// </summary>
        public static DS_NAME_RESULT_ITEM[] HandleDsCrackNames(DS_NAME_FLAGS eFlags, DS_NAME_FORMAT eFormatOffered, DS_NAME_FORMAT eFormatDesired, string[] arrNames, string sDomain)
        {
            IntPtr hDS;
            uint uResult = DsBind(null, sDomain, out hDS);
            if (uResult != 0)
                throw new Win32Exception((int)uResult);

            try
            {
                IntPtr pResult;
                uResult = DsCrackNames(hDS, eFlags, eFormatOffered, eFormatDesired, (uint)arrNames.Length, arrNames, out pResult);
                if (uResult != 0)
                    throw new Win32Exception((int)uResult);

                try
                {
                    DS_NAME_RESULT oResult = (DS_NAME_RESULT)Marshal.PtrToStructure(pResult, typeof(DS_NAME_RESULT));
                    DS_NAME_RESULT_ITEM[] arrItems = new DS_NAME_RESULT_ITEM[oResult.cItems];
                    int iSize = Marshal.SizeOf(typeof(DS_NAME_RESULT_ITEM));

                    for (int i = 0; i < oResult.cItems; i++)
                        arrItems[i] = (DS_NAME_RESULT_ITEM)Marshal.PtrToStructure(new IntPtr(oResult.rItems.ToInt64() + i * iSize), typeof(DS_NAME_RESULT_ITEM));

                    return arrItems;
                }
                finally
                {
                    DsFreeNameResult(pResult);
                }
            }
            finally
            {
                DsUnBind(ref hDS);
            }
        }
    }
}
