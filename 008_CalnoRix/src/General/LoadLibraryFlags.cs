namespace CalnoRix.General
{
    using System;

    /// <summary>
    /// Values match the Win32 LoadLibraryEx dwFlags bits, so they can be combined with bitwise OR.
    /// </summary>
    [Flags]
    internal enum LoadLibraryFlags : uint
    {
        DONT_RESOLVE_DLL_REFERENCES = 0x1,
        LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x10,
        LOAD_LIBRARY_AS_DATAFILE = 0x2,
        LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE = 0x40,
        LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x20,
        LOAD_WITH_ALTERED_SEARCH_PATH = 0x8
    }
}
