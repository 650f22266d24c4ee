using System.Collections.Generic;

namespace CalnoRix.Configuration.Communicaton
{
    /// <summary>
    /// Elements that give the same unique key for one restriction.
    /// </summary>
    public class ElementsUniqueConfict
    {
        private readonly List<ConfigurationElementInfo> _items = new List<ConfigurationElementInfo>();

        public string RestrictionId { get; set; }

        public IEnumerable<ConfigurationElementInfo> Items => _items;

        public int Count => _items.Count;

        public void Add(ConfigurationElementInfo info)
        {
            _items.Add(info);
        }
    }
}
