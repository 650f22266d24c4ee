using CalnoRix.FSData.Domain;

namespace CalnoRix.FSData {
    /// <summary>
    /// Common start of every file header, holding the role and the places where header and data
    /// begin.
    /// </summary>
    public struct BasicFileData {
        /// <summary>
        /// Role of the current file
        /// </summary>
        public FileRole Role;
        /// <summary>
        /// Current position of the header
        /// </summary>
        public long Offset;
        /// <summary>
        /// Position of the start of data
        /// </summary>
        public long DataAddress;
        /// <summary>
        /// Code of the encoding
        /// </summary>
        public int EncodingCode;
    }
}
