/*
 * Holds a header offset and the start position of the data.
 */
namespace CalnoRix.FSData.FileStructure {
    public struct FileInfoHeader {
        public long Offset;
        public long DataAddress;
    }
}
