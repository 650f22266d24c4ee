/*
 * Pairs the file's basic position data with its table layout.
 */
namespace CalnoRix.FSData {
    public struct FileHeader {
        public BasicFileData Data;
        public TableHeader Table;
    }
}
