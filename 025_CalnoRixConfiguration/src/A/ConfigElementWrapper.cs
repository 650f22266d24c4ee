using CalnoRix.Configuration;

namespace A
{
    /// <summary>
    /// An element of the cache file being written or read: the element, its row index and the
    /// row indexes of its children.
    /// </summary>
    class ConfigElementWrapper
    {
        public ConfigurationElement element;

        public int index;

        public int[] children = new int[0];
    }
}
