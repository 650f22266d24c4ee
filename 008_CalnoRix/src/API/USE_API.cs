using System;
using System.Runtime.InteropServices;

using System.Collections.Generic;
using System.Linq;


using Microsoft.Win32;
using System.Reflection;
using System.Security.Principal;

namespace CalnoRix.API
{
    /// <summary>
    /// Wrappers over the NetApi32 connection functions, all called against the local machine.
    /// </summary>
    public class NetUseAPI
    {

        #region Statics

        /// <summary>
        /// The NetUseAdd function establishes a connection between a network resource and a local device
        /// </summary>
        /// <param name="UncServerName">Caller of the function (null if local)</param>
        /// <param name="Level">Level of the data, currently only two is supported</param>
        /// <param name="Buf">The USE_INFO_2 structure describing the connection</param>
        /// <param name="ParmError">Receives the index of the parameter in error</param>
        [DllImport("NetApi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern uint NetUseAdd(string UncServerName, uint Level, ref USE_INFO_2 Buf, out uint ParmError);

        /// <summary>
        /// The NetUseDel function ends a connection to a shared resource
        /// </summary>
        /// <param name="UncServerName">Caller of the function (null if local)</param>
        /// <param name="useName">Specifies a character string that identifies the use. This can be either the local device name or the Universal Naming Convention (UNC) name</param>
        /// <param name="forceCond">One of the DeleteUseNetOptions values</param>
        [DllImport("NetApi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern uint NetUseDel(string UncServerName, string useName, uint forceCond);


        /// <summary>
        /// The NetUseEnum function retrieves information about all current connections that use a shared resource
        /// </summary>
        /// <param name="UncServerName">Caller of the function (null if local)</param>
        /// <param name="Level">Level of the data</param>
        /// <param name="Buf">Pointer to the beginning of the data</param>
        /// <param name="PreferedMaximumSize">Maximum buffer size</param>
        /// <param name="EntriesRead"> Number of entries actually enumerated</param>
        /// <param name="TotalEntries">Number of total entries that could have been enumerated</param>
        /// <param name="resumeHandle">Used to continue an enumeration</param>
        [DllImport("NetApi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern uint NetUseEnum(string UncServerName, UInt32 Level, ref IntPtr Buf, UInt32 PreferedMaximumSize, out int EntriesRead, out int TotalEntries, IntPtr resumeHandle);

        /// <summary>
        /// The NetApiBufferFree function frees the specified buffer
        /// </summary>
        /// <param name="Buffer"> Buffer to be freed</param>
        [DllImport("Netapi32.dll", SetLastError = true)]
        public static extern int NetApiBufferFree(IntPtr Buffer);

        #endregion

        #region Methods

        /// <summary>
        /// This function will return an array of all current network use connections
        /// </summary>
        public static USE_INFO_2[] EnumNetUseConnections()
        {

            IntPtr ptr = IntPtr.Zero;
            int er = 0, tr = 0;
            IntPtr resume = IntPtr.Zero;



            // All bits set is MAX_PREFERRED_LENGTH, which tells NetUseEnum to allocate a buffer
            // big enough for every entry it can return.
            uint maxBuffer = unchecked((uint)-1);
            uint result = 0;
            uint NERR_Success = 0;
            uint ERROR_MORE_DATA = 234;

            List<USE_INFO_2> listBuffers = new List<USE_INFO_2>();
            int structSize = Marshal.SizeOf(typeof(USE_INFO_2));

            do
            {

                result = NetUseEnum(null, 2, ref ptr, maxBuffer, out er, out tr, resume);
                // Entries are read only on success or ERROR_MORE_DATA. Any other code ends the
                // loop with whatever has been collected so far.
                if (result == NERR_Success || result == ERROR_MORE_DATA)
                {
                    for (int i = 0; i < er; i++)
                    {
                        // Entries sit back to back in the native buffer, so entry i starts
                        // structSize * i bytes in. With a 40-byte struct, entry 2 starts at offset
                        // 80. ToInt64 keeps the sum correct in both 32-bit and 64-bit processes.
                        USE_INFO_2 info = (USE_INFO_2)Marshal.PtrToStructure(new IntPtr(ptr.ToInt64() + (structSize * i)), typeof(USE_INFO_2));
                        listBuffers.Add(info);
                    }
                }

                // The buffer is freed after every call, including failed ones, and reset to zero
                // so the next NetUseEnum call starts from an empty pointer.
                if (ptr != IntPtr.Zero)
                {
                    NetApiBufferFree(ptr);
                    ptr = IntPtr.Zero;
                }
            } while (result == ERROR_MORE_DATA);

            if (ptr != IntPtr.Zero)
            {
                int ret = NetApiBufferFree(ptr);
                ptr = IntPtr.Zero;
            }

            return listBuffers.ToArray();
        }


        /// <summary>
        /// Looks for the first network use connection that matches the given template
        /// </summary>
        public static bool TryFindByTemplate(
             USE_INFO_2 template,
             out USE_INFO_2 found)
        {
            // The out parameter gets a default value so it is assigned even when nothing matches.
            found = new USE_INFO_2();

            IntPtr ptr = IntPtr.Zero;
            int er = 0, tr = 0;
            IntPtr resume = IntPtr.Zero;



            uint maxBuffer = unchecked((uint)-1);
            uint result = 0;
            uint NERR_Success = 0;
            uint ERROR_MORE_DATA = 234;

            List<USE_INFO_2> listBuffers = new List<USE_INFO_2>();
            int structSize = Marshal.SizeOf(typeof(USE_INFO_2));

            do
            {

                result = NetUseEnum(null, 2, ref ptr, maxBuffer, out er, out tr, resume);
                if (result == NERR_Success || result == ERROR_MORE_DATA)
                {
                    for (int i = 0; i < er; i++)
                    {
                        USE_INFO_2 info = (USE_INFO_2)Marshal.PtrToStructure(new IntPtr(ptr.ToInt64() + (structSize * i)), typeof(USE_INFO_2));
                        if (Compare(template, info))
                        {
                            found = info;
                            // On an early return the buffer must be freed here, because the
                            // cleanup after the loop is never reached.
                            NetApiBufferFree(ptr);
                            ptr = IntPtr.Zero;
                            return true;
                        }
                    }
                }

                if (ptr != IntPtr.Zero)
                {
                    NetApiBufferFree(ptr);
                    ptr = IntPtr.Zero;
                }
            } while (result == ERROR_MORE_DATA);

            if (ptr != IntPtr.Zero)
            {
                int ret = NetApiBufferFree(ptr);
                ptr = IntPtr.Zero;
            }

            return false;
        }

   
        /// <summary>
        /// Reports whether any current connection matches the template and discards the match
        /// itself.
        /// </summary>
        public static bool Contains(
            USE_INFO_2 template
            )
        {
            USE_INFO_2 found;
            return TryFindByTemplate(template, out found);
        }



        /// <summary>
        /// A template field acts as a wildcard when it is null or a UInt32 zero, so a template
        /// cannot demand that a UInt32 field be zero. Strings are compared ignoring case, and other
        /// values must be equal. The result is true only when every non-wildcard field matches.
        /// </summary>
        private static bool Compare(USE_INFO_2 template, USE_INFO_2 other)
        {
            // NonPublic is included so that private fields of the struct also take part in the
            // match.
            FieldInfo[] myFields = typeof(USE_INFO_2).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (var prop in myFields)
            {
                var templateValue = prop.GetValue(template);
                if (templateValue != null) //if template value is null we skip this field
                {
                    // Only UInt32 zero is skipped. Zero in a field of any other numeric type is
                    // still compared.
                    if (prop.FieldType.IsClass == false && templateValue is UInt32)
                    {
                        if (((UInt32)templateValue).Equals(0))
                            continue;
                    }

                    if (templateValue is string)
                    {
                        if (string.Compare(Convert.ToString(templateValue), Convert.ToString(prop.GetValue(other)), true) != 0)
                            return false;
                    }
                    else
                    {
                        if (templateValue.Equals(prop.GetValue(other)) == false)
                            return false;
                    }
                }
            }
            return true;
        }




        #endregion



    }

    /// <summary>
    /// Connection type values for USE_INFO_2, with -1 as the wildcard type.
    /// </summary>
    public class ASG_TYPE
    {
        public const Int32 USE_WILDCARD = -1;
        public const Int32 USE_DISKDEV = 0;
        public const Int32 USE_SPOOLDEV = 1;
        public const Int32 USE_IPC = 3;
    }

    /// <summary>
    /// Values for the forceCond argument of NetUseDel, which takes them as uint.
    /// </summary>
    public class DeleteUseNetOptions
    {
        public const Int32 USE_NOFORCE = 0;
        public const Int32 USE_FORCE = 1;
        public const Int32 USE_LOTS_OF_FORCE = 2;
    }
}
