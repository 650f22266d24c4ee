/*
 * Orders configuration elements, or update tree nodes, to follow the list of an object's public
 * property names, matching by lower-cased name. Reflection builds the name list once per runtime
 * type, and both Sort overloads share it through a concurrent dictionary cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.Auditing
{
    public class AuditElementsSorter
    {
        private readonly ConcurrentDictionary<Type, List<string>> _sortedPropertiesMap = new ConcurrentDictionary<Type, List<string>>();

        public IOrderedEnumerable<ConfigurationElement> Sort(IEnumerable<ConfigurationElement> elements, object instance)
        {
            var order = GetTypeProperties(instance);
            // A name missing from the list gets index -1, so it sorts before every matched one.
            // OrderBy is deferred and stable, so elements with equal indexes keep their input
            // order.
            return elements.OrderBy(c => order.IndexOf(c.Name.ToLower()));
        }

        private List<string> GetTypeProperties(object instance)
        {
            var type = instance.GetType();

            if (!_sortedPropertiesMap.ContainsKey(type))
            {
                var properties = type.GetProperties().Select(p => p.Name.ToLower()).ToList();
                _sortedPropertiesMap.TryAdd(type, properties);
            }

            return _sortedPropertiesMap[type];
        }

        public IOrderedEnumerable<TreeNode<ConfigurationElementUpdate>> Sort(List<TreeNode<ConfigurationElementUpdate>> nodes, object instance)
        {
            var order = GetTypeProperties(instance);
            return nodes.OrderBy(c => order.IndexOf(c.Data.Element?.Name.ToLower() ?? c.Data?.UncommitedDataInfo?.Element?.Name.ToLower()));
        }
    }
}
