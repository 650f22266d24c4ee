using System;
using System.IO;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// One file of one machine as the machine lists it; the files dashboard keeps one per machine
    /// for each file it compares across machines.
    /// </summary>
    [Serializable]
    public class ProviderFileInfo
    {
        /// <summary>
        /// The file as the machine sees it: its name, size, attributes and times.
        /// </summary>
        public FileInfo Info { get; set; }

        /// <summary>
        /// The file's access control list in SDDL form, compared across machines.
        /// </summary>
        public string SDDLSecurity { get; set; }
    }
}
