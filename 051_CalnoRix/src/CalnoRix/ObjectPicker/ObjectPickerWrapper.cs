using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace CalnoRix.ObjectPicker
{
    /// <summary>
    /// Shows the system's directory object picker dialog for one scope and reads back the chosen
    /// objects with their objectSid. Returns null when the user cancels.
    /// </summary>
    internal static class ObjectPickerWrapper
    {
        private const uint DSOP_FLAG_MULTISELECT = 0x1;
        private const uint DSOP_FLAG_SKIP_TARGET_COMPUTER_DC_CHECK = 0x2;
        private const int S_FALSE = 1;

        [ComImport, Guid("17D6CCD8-3B7B-11D2-B9E0-00C04FD8DBF7")]
        private class DsObjectPicker
        {
        }

        [ComImport, Guid("0C87E64E-3B7A-11D2-B9E0-00C04FD8DBF7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IDsObjectPicker
        {
            [PreserveSig]
            int Initialize(ref DSOP_INIT_INFO pInitInfo);

            [PreserveSig]
            int InvokeDialog(IntPtr hwndParent, out IDataObject lpDataObject);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DSOP_INIT_INFO
        {
            public uint cbSize;
            public string pwzTargetComputer;
            public uint cDsScopeInfos;
            public IntPtr aDsScopeInfos;
            public uint flOptions;
            public uint cAttributesToFetch;
            public IntPtr apwzAttributeNames;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DSOP_SCOPE_INIT_INFO
        {
            public uint cbSize;
            public uint flType;
            public uint flScope;
            public uint flBothModes;
            public uint flMixedModeOnly;
            public uint flNativeModeOnly;
            public uint flDownlevel;
            public IntPtr pwzDcName;
            public IntPtr pwzADsPath;
            public int hr;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DS_SELECTION
        {
            public IntPtr pwzName;
            public IntPtr pwzADsPath;
            public IntPtr pwzClass;
            public IntPtr pwzUPN;
            public IntPtr pvarFetchedAttributes;
            public uint flScopeType;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegisterClipboardFormat(string lpszFormat);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);

        public static ADObject[] ShowDialog(IntPtr hwndParent, ObjectPickerSettings settings)
        {
            DSOP_SCOPE_INIT_INFO scope = new DSOP_SCOPE_INIT_INFO();
            scope.cbSize = (uint)Marshal.SizeOf(typeof(DSOP_SCOPE_INIT_INFO));
            scope.flType = (uint)settings.Scope;
            scope.flScope = (uint)settings.ScopeOptions;
            scope.flBothModes = (uint)settings.UpLevelFilter;
            scope.flDownlevel = (uint)settings.DownLevelFilter;

            IntPtr pScope = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DSOP_SCOPE_INIT_INFO)));
            IntPtr pAttributeName = Marshal.StringToHGlobalUni("objectSid");
            IntPtr pAttributeNames = Marshal.AllocHGlobal(IntPtr.Size);
            try
            {
                Marshal.StructureToPtr(scope, pScope, false);
                Marshal.WriteIntPtr(pAttributeNames, pAttributeName);

                DSOP_INIT_INFO init = new DSOP_INIT_INFO();
                init.cbSize = (uint)Marshal.SizeOf(typeof(DSOP_INIT_INFO));
                init.cDsScopeInfos = 1;
                init.aDsScopeInfos = pScope;
                init.flOptions = (settings.MultiSelect ? DSOP_FLAG_MULTISELECT : 0)
                    | (settings.SkipTargetComputerDCCheck ? DSOP_FLAG_SKIP_TARGET_COMPUTER_DC_CHECK : 0);
                init.cAttributesToFetch = 1;
                init.apwzAttributeNames = pAttributeNames;

                IDsObjectPicker picker = (IDsObjectPicker)new DsObjectPicker();
                try
                {
                    Marshal.ThrowExceptionForHR(picker.Initialize(ref init));
                    IDataObject selections;
                    int hr = picker.InvokeDialog(hwndParent, out selections);
                    Marshal.ThrowExceptionForHR(hr);
                    if (hr == S_FALSE || selections == null)
                        return null;
                    return ReadSelections(selections);
                }
                finally
                {
                    Marshal.ReleaseComObject(picker);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(pAttributeNames);
                Marshal.FreeHGlobal(pAttributeName);
                Marshal.FreeHGlobal(pScope);
            }
        }

        private static ADObject[] ReadSelections(IDataObject selections)
        {
            FORMATETC format = new FORMATETC();
            format.cfFormat = (short)RegisterClipboardFormat("CFSTR_DSOP_DS_SELECTION_LIST");
            format.dwAspect = DVASPECT.DVASPECT_CONTENT;
            format.lindex = -1;
            format.tymed = TYMED.TYMED_HGLOBAL;

            STGMEDIUM medium;
            selections.GetData(ref format, out medium);
            IntPtr pList = GlobalLock(medium.unionmember);
            try
            {
                // DS_SELECTION_LIST: the item count, the fetched attribute count, then the items.
                int count = Marshal.ReadInt32(pList);
                int fetched = Marshal.ReadInt32(pList, 4);
                int size = Marshal.SizeOf(typeof(DS_SELECTION));
                ADObject[] result = new ADObject[count];
                for (int i = 0; i < count; i++)
                {
                    DS_SELECTION item = (DS_SELECTION)Marshal.PtrToStructure(pList + 8 + i * size, typeof(DS_SELECTION));
                    ADObject obj = new ADObject();
                    obj.Name = Marshal.PtrToStringUni(item.pwzName);
                    if (fetched > 0 && item.pvarFetchedAttributes != IntPtr.Zero)
                        obj.ObjectSid = Marshal.GetObjectForNativeVariant(item.pvarFetchedAttributes) as byte[];
                    result[i] = obj;
                }
                return result;
            }
            finally
            {
                GlobalUnlock(medium.unionmember);
                ReleaseStgMedium(ref medium);
            }
        }
    }
}
