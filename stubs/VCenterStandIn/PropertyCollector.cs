// Stand-in for a vCenter server: its property collector, view manager and performance manager
// over the inventory. The collector follows the traversal specs it is sent from object to object
// by their reference properties, reports the properties asked for of each object whose type a
// property spec names, and pages the result when a page size is given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vim25Api;

namespace VCenterStandIn
{
    public class VimFault : Exception
    {
        public VimFault(string faultType, string message) : base(message)
        {
            FaultType = faultType;
        }

        public string FaultType { get; }
    }

    internal class PropertyCollector
    {
        private static readonly Dictionary<string, string> BaseTypes = new Dictionary<string, string>
        {
            { "ClusterComputeResource", "ComputeResource" },
            { "StoragePod", "Folder" },
            { "VirtualApp", "ResourcePool" },
        };

        private readonly VCenterInventory _inventory;
        private readonly Dictionary<string, ObjectContent> _views = new Dictionary<string, ObjectContent>();
        private readonly Dictionary<string, Queue<ObjectContent[]>> _pages = new Dictionary<string, Queue<ObjectContent[]>>();
        private int _lastId;

        public PropertyCollector(VCenterInventory inventory)
        {
            _inventory = inventory;
        }

        public static bool IsA(string type, string wanted)
        {
            while (type != null)
            {
                if (type == wanted)
                    return true;
                BaseTypes.TryGetValue(type, out type);
            }
            return false;
        }

        private ObjectContent Find(ManagedObjectReference mor)
        {
            ObjectContent view;
            if (mor != null && mor.type == "ContainerView" && _views.TryGetValue(mor.Value, out view))
                return view;
            return _inventory.Find(mor);
        }

        public ManagedObjectReference CreateContainerView(ManagedObjectReference container, string[] types, bool recursive)
        {
            if (_inventory.Find(container) == null)
                throw new VimFault("ManagedObjectNotFound", "The object has already been deleted or has not been completely created");
            var members = _inventory.objects.Where(o => (types ?? new string[0]).Any(t => IsA(o.obj.type, t)) && IsUnder(o, container, recursive));
            var view = new ObjectContent { obj = new ManagedObjectReference { type = "ContainerView", Value = "session[" + (++_lastId) + "]" } };
            _inventory.SetProperty(view, "view", members.Select(o => o.obj).ToArray());
            _views[view.obj.Value] = view;
            return view.obj;
        }

        public void DestroyView(ManagedObjectReference view)
        {
            if (view == null || !_views.Remove(view.Value))
                throw new VimFault("ManagedObjectNotFound", "The object has already been deleted or has not been completely created");
        }

        private bool IsUnder(ObjectContent content, ManagedObjectReference container, bool recursive)
        {
            var parent = _inventory.Property(content, "parent") as ManagedObjectReference;
            while (parent != null)
            {
                if (parent.type == container.type && parent.Value == container.Value)
                    return true;
                if (!recursive)
                    return false;
                var next = _inventory.Find(parent);
                parent = next == null ? null : _inventory.Property(next, "parent") as ManagedObjectReference;
            }
            return false;
        }

        public RetrieveResult Retrieve(PropertyFilterSpec[] specSet, RetrieveOptions options)
        {
            var found = new List<ObjectContent>();
            foreach (var spec in specSet ?? new PropertyFilterSpec[0])
            {
                var reached = new List<ManagedObjectReference>();
                foreach (var objectSpec in spec.objectSet ?? new ObjectSpec[0])
                {
                    if (Find(objectSpec.obj) == null)
                        throw new VimFault("ManagedObjectNotFound", "The object has already been deleted or has not been completely created");
                    var named = new Dictionary<string, TraversalSpec>();
                    Name(objectSpec.selectSet, named);
                    if (!objectSpec.skip)
                        Reach(reached, objectSpec.obj);
                    Walk(objectSpec.obj, objectSpec.selectSet, named, reached, new HashSet<string>());
                }
                foreach (var mor in reached)
                {
                    var content = Select(Find(mor), spec.propSet);
                    if (content != null)
                        Merge(found, content);
                }
            }
            return Page(found.ToArray(), options != null && options.maxObjectsSpecified && options.maxObjects > 0 ? options.maxObjects : 0);
        }

        public RetrieveResult Continue(string token)
        {
            Queue<ObjectContent[]> pages;
            if (token == null || !_pages.TryGetValue(token, out pages))
                throw new VimFault("InvalidArgument", "A specified parameter was not correct: token");
            var result = new RetrieveResult { objects = pages.Dequeue() };
            if (pages.Count > 0)
                result.token = token;
            else
                _pages.Remove(token);
            return result;
        }

        private RetrieveResult Page(ObjectContent[] found, int size)
        {
            if (found.Length == 0)
                return null;
            if (size == 0 || found.Length <= size)
                return new RetrieveResult { objects = found };
            var pages = new Queue<ObjectContent[]>();
            for (int i = size; i < found.Length; i += size)
                pages.Enqueue(found.Skip(i).Take(size).ToArray());
            string token = (++_lastId).ToString();
            _pages[token] = pages;
            return new RetrieveResult { token = token, objects = found.Take(size).ToArray() };
        }

        private static void Name(SelectionSpec[] selectSet, Dictionary<string, TraversalSpec> named)
        {
            foreach (var traversal in (selectSet ?? new SelectionSpec[0]).OfType<TraversalSpec>())
            {
                if (traversal.name != null && !named.ContainsKey(traversal.name))
                {
                    named[traversal.name] = traversal;
                    Name(traversal.selectSet, named);
                }
            }
        }

        private void Walk(ManagedObjectReference from, SelectionSpec[] selectSet, Dictionary<string, TraversalSpec> named, List<ManagedObjectReference> reached, HashSet<string> seen)
        {
            var content = Find(from);
            if (content == null)
                return;
            foreach (var selection in selectSet ?? new SelectionSpec[0])
            {
                var traversal = selection as TraversalSpec;
                if (traversal == null && !named.TryGetValue(selection.name ?? "", out traversal))
                    throw new VimFault("InvalidArgument", "A specified parameter was not correct: selectSet " + selection.name);
                if (!IsA(from.type, traversal.type) || !seen.Add(traversal.name + "|" + from.type + "|" + from.Value))
                    continue;
                foreach (var target in References(Resolve(content, traversal.path)))
                {
                    if (!traversal.skip)
                        Reach(reached, target);
                    Walk(target, traversal.selectSet, named, reached, seen);
                }
            }
        }

        private static IEnumerable<ManagedObjectReference> References(object value)
        {
            if (value is ManagedObjectReference)
                return new[] { (ManagedObjectReference)value };
            return (value as IEnumerable)?.OfType<ManagedObjectReference>() ?? Enumerable.Empty<ManagedObjectReference>();
        }

        private static void Reach(List<ManagedObjectReference> reached, ManagedObjectReference mor)
        {
            if (!reached.Any(r => r.type == mor.type && r.Value == mor.Value))
                reached.Add(mor);
        }

        private static void Merge(List<ObjectContent> found, ObjectContent content)
        {
            var known = found.FirstOrDefault(f => f.obj.type == content.obj.type && f.obj.Value == content.obj.Value);
            if (known == null)
                found.Add(content);
            else
                known.propSet = known.propSet.Concat(content.propSet.Where(p => !known.propSet.Any(k => k.name == p.name))).ToArray();
        }

        /// <summary>
        /// The properties the specs of the object's type ask for, or null when no spec names its type.
        /// </summary>
        private ObjectContent Select(ObjectContent content, PropertySpec[] propSet)
        {
            var specs = (propSet ?? new PropertySpec[0]).Where(p => IsA(content.obj.type, p.type)).ToList();
            if (specs.Count == 0)
                return null;
            IEnumerable<DynamicProperty> properties;
            if (specs.Any(s => s.all))
                properties = content.propSet ?? new DynamicProperty[0];
            else
                properties = specs.SelectMany(s => s.pathSet ?? new string[0]).Distinct()
                    .Select(path => new DynamicProperty { name = path, val = Resolve(content, path) })
                    .Where(p => p.val != null);
            return new ObjectContent { obj = content.obj, propSet = properties.ToArray() };
        }

        /// <summary>
        /// A property by its path: held under the whole path, or under a leading part whose value's
        /// fields lead on to the rest ("summary" then "hardware" for "summary.hardware").
        /// </summary>
        private object Resolve(ObjectContent content, string path)
        {
            string[] parts = path.Split('.');
            for (int held = parts.Length; held > 0; held--)
            {
                object value = _inventory.Property(content, string.Join(".", parts.Take(held)));
                if (value == null)
                    continue;
                foreach (string field in parts.Skip(held))
                    value = value?.GetType().GetField(field)?.GetValue(value);
                return value;
            }
            return null;
        }

        public PerfProviderSummary QueryPerfProviderSummary(ManagedObjectReference entity)
        {
            if (_inventory.Find(entity) == null)
                throw new VimFault("ManagedObjectNotFound", "The object has already been deleted or has not been completely created");
            return new PerfProviderSummary { entity = entity, refreshRate = Samples(entity) == null ? -1 : _inventory.perfInterval };
        }

        public PerfMetricId[] QueryAvailablePerfMetric(ManagedObjectReference entity, int? intervalId)
        {
            var samples = Samples(entity);
            if (samples == null || (intervalId.HasValue && intervalId.Value != _inventory.perfInterval))
                return new PerfMetricId[0];
            return samples.value.Select(s => s.id).ToArray();
        }

        public PerfEntityMetricBase[] QueryPerf(PerfQuerySpec[] querySpec)
        {
            var result = new List<PerfEntityMetricBase>();
            foreach (var spec in querySpec ?? new PerfQuerySpec[0])
            {
                var samples = Samples(spec.entity);
                if (samples == null || (spec.intervalIdSpecified && spec.intervalId != _inventory.perfInterval))
                    continue;
                var series = samples.value.Where(s => spec.metricId == null ||
                    spec.metricId.Any(m => m.counterId == s.id.counterId && (m.instance == "*" || (m.instance ?? "") == (s.id.instance ?? ""))));
                result.Add(new PerfEntityMetric
                {
                    entity = spec.entity,
                    value = series.Select(s => (PerfMetricSeries)new PerfMetricIntSeries { id = s.id, value = Last(((PerfMetricIntSeries)s).value, spec) }).ToArray(),
                });
            }
            return result.ToArray();
        }

        private static long[] Last(long[] values, PerfQuerySpec spec)
        {
            values = values ?? new long[0];
            return spec.maxSampleSpecified && spec.maxSample > 0 ? values.Skip(Math.Max(0, values.Length - spec.maxSample)).ToArray() : values;
        }

        private PerfEntityMetric Samples(ManagedObjectReference entity)
        {
            return _inventory.perf.FirstOrDefault(p => entity != null && p.entity.type == entity.type && p.entity.Value == entity.Value);
        }
    }
}
