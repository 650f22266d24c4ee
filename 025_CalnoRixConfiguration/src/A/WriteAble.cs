namespace A
{
    /// <summary>
    /// The four parts of a configuration cache file, each an XML-serialized string.
    /// </summary>
    public class WriteAble
    {
        public byte[] Content { get; set; }

        public byte[] StringTable { get; set; }

        public byte[] MetaData { get; set; }

        public byte[] Relations { get; set; }
    }
}
