using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// The map entry of one configuration element: the element, the object or value it was built
    /// from, its place in the tree, its category and audit settings, and the unique restrictions it
    /// defines or takes part in.
    /// </summary>
    public class ConfigurationElementInfo
    {
        private static int s_lastElementId;

        private readonly int _elementId = Interlocked.Increment(ref s_lastElementId);
        private readonly Dictionary<string, ConfigurationElementInfo> _children = new Dictionary<string, ConfigurationElementInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly List<RestrictionInfo> _restrictions = new List<RestrictionInfo>();
        private readonly Dictionary<string, List<ConfigurationElementInfo>> _restrictionMembers = new Dictionary<string, List<ConfigurationElementInfo>>();
        private string[] _attrRestrictions;

        public ConfigurationElementInfo()
        {
            ElementID = Guid.NewGuid().ToString();
            // Fixed at creation, so the hash stays valid when the element is moved to another path.
            BackwardCompatibilityHash = (int)ComputeHash(ElementID);
        }

        public string ElementID { get; }

        public int BackwardCompatibilityHash { get; }

        public ConfigurationElement Element { get; set; }

        public ConfigurationElementInfo ParentElement { get; set; }

        public ConfigurationMap Map { get; set; }

        public string Path { get; set; }

        public string Category { get; set; }

        public AuditSettings AuditSettings { get; set; }

        public ConfigElementAttribute PropertyAttribute { get; set; }

        /// <summary>
        /// The settings object of an element, or the value of an attribute.
        /// </summary>
        public object Instance { get; set; }

        /// <summary>
        /// The object that holds the value: for an attribute its parent's object, else the
        /// element's own.
        /// </summary>
        public object InstanceOwner => IsAttribute ? ParentElement?.Instance : Instance;

        public bool IsElement { get; set; }

        public bool IsAttribute { get; set; }

        public bool IsCollection { get; set; }

        public bool IsCollectionItem { get; set; }

        public bool IsCollectionKeyAttribute { get; set; }

        public bool IsSubTreeRoot { get; set; }

        public bool IsPsuadoKey { get; set; }

        public bool IsDisposed { get; private set; }

        public int GetElementId()
        {
            return _elementId;
        }

        public List<ConfigurationElementInfo> GetChildren()
        {
            return _children.Values.ToList();
        }

        /// <summary>
        /// Files the child under its path, replacing an earlier child of the same path.
        /// </summary>
        public void BindCildByType(ConfigurationElementInfo child)
        {
            _children[child.Path ?? string.Empty] = child;
        }

        public void RemoveChild(string path)
        {
            _children.Remove(path ?? string.Empty);
        }

        public void RemoveMappingReferences(string path)
        {
            ConfigurationElementInfo child;
            if (_children.TryGetValue(path ?? string.Empty, out child))
            {
                _children.Remove(path);
                foreach (List<ConfigurationElementInfo> members in _restrictionMembers.Values)
                {
                    members.Remove(child);
                }
            }
        }

        /// <summary>
        /// Drops the entry's links; a released entry takes no part in conflict scans.
        /// </summary>
        public void Release()
        {
            IsDisposed = true;
            _children.Clear();
            _restrictionMembers.Clear();
        }

        /// <summary>
        /// Arguments that build the element again at the same place in the tree.
        /// </summary>
        public CreateElementArguments GetCloneArgs()
        {
            long version = Element == null ? 0 : Element.Version;
            return new CreateElementArguments(ParentElement, PropertyAttribute, Element == null ? null : Element.Name, version)
            {
                IsCollectionItem = IsCollectionItem,
                IsPsuadoKey = IsPsuadoKey,
                IsSubTreeRoot = IsSubTreeRoot
            };
        }

        /// <summary>
        /// The changes made on the element's object since it was mapped: the object's tree is built
        /// again at the same place, as DetachUpdatedElement builds one, and compared with the
        /// mapped entries of this element and those below it.
        /// </summary>
        public ApplicationPendingChangesInfo GetChanges(SyncType syncType)
        {
            CreateElementArguments args = GetCloneArgs();
            args.PsuedoKeyLookup = Map;
            ModelSerializer serializer = new ModelSerializer(Map.ModelRevision);
            serializer.CreateElementTree(Instance.GetType(), Instance, args);
            ApplicationPendingChangesInfo changes = new ApplicationPendingChangesInfo
            {
                MostRecentMap = serializer.map,
                LocalInstanceMap = Map
            };
            string below = Path + "\\";
            Dictionary<string, ConfigurationElementInfo> mapped = Map.GetItems()
                .Where(p => string.Equals(p.Key, Path, StringComparison.OrdinalIgnoreCase) || p.Key.StartsWith(below, StringComparison.OrdinalIgnoreCase))
                .ToDictionary(p => p.Key, p => p.Value);
            changes.FillChanges(mapped, ApplicationPendingChangesInfo.CompareChangesMethod.ByElementsValues, syncType);
            return changes;
        }

        #region Updates

        /// <summary>
        /// Removes the element an update deletes: its object leaves the parent's object and the
        /// element, with everything below it, leaves the map.
        /// </summary>
        public ConfigurationElementUpdateEventArgs Delete(ConfigurationElementUpdate update)
        {
            var result = new ConfigurationElementUpdateEventArgs(this, UpdateRequestType.Remove, false) { UpdateSource = update.UpdateSource, Status = update.Status };
            PutInParent(true);
            Map?.ReleaseElement(this);
            return result;
        }

        /// <summary>
        /// Puts the mapped state back on the objects after the store refused a change: an attribute
        /// takes its mapped value again, an element goes back into its parent's object, and so on
        /// below it.
        /// </summary>
        public void RestoreChanges()
        {
            PutInParent(false);
            if (!IsAttribute)
            {
                foreach (ConfigurationElementInfo child in GetChildren())
                {
                    child.RestoreChanges();
                }
            }
        }

        /// <summary>
        /// Applies an added or updated element to the objects and the map. This entry is the
        /// element itself or, when the map does not hold it yet, its parent. An attribute takes the
        /// new value; an element is built again from the update in place of the old one, and the
        /// map takes its entries. The element takes the version of the map the update came from
        /// (0 keeps its own).
        /// </summary>
        public ConfigurationElementUpdateEventArgs AddOrUpdate(ConfigurationElementUpdate update, long version, UpdatesInstanceCreator creator)
        {
            if (update.Element == null)
            {
                return null;
            }
            bool isSelf = string.Equals(Path, update.ElementPath, StringComparison.OrdinalIgnoreCase);
            object oldValue = isSelf ? Instance : null;
            ConfigurationElementInfo info = this;
            if (isSelf && IsAttribute)
            {
                Element.SyncFromStorage(update.Element);
                Instance = update.Element.Data;
                PutInParent(false);
            }
            else
            {
                ConfigurationElementInfo parent = isSelf ? ParentElement : this;
                ConfigurationMap map = Map;
                if (parent == null || map == null)
                {
                    return null;
                }
                if (isSelf)
                {
                    PutInParent(true);
                    map.ReleaseElement(this);
                }
                if (parent.IsCollection)
                {
                    info = creator.CreateChildInstance(parent, null, update.Element);
                    info?.PutInParent(false);
                }
                else if (!creator.TryCreateChildInstance(parent, update.Element, out info, out oldValue))
                {
                    return null;
                }
                if (info == null)
                {
                    return null;
                }
                AddToMap(map, info);
                if (parent.Element?.Children != null)
                {
                    parent.Element.RemoveChild(update.Element);
                    parent.Element.Children.Add(update.Element);
                }
            }
            if (version > 0)
            {
                update.Element.Version = version;
            }
            return new ConfigurationElementUpdateEventArgs(info, isSelf ? UpdateRequestType.Update : UpdateRequestType.Add, false)
            {
                UpdateSource = update.UpdateSource,
                Status = update.Status,
                OldValue = oldValue
            };
        }

        private static void AddToMap(ConfigurationMap map, ConfigurationElementInfo info)
        {
            map.AddElement(info);
            foreach (ConfigurationElementInfo child in info.GetChildren())
            {
                AddToMap(map, child);
            }
        }

        /// <summary>
        /// Sets (or with remove clears) this entry's object on its parent's object: a collection
        /// item in the collection, any other through the property of the element's name.
        /// </summary>
        private void PutInParent(bool remove)
        {
            object owner = ParentElement?.Instance;
            if (owner == null || Element == null)
            {
                return;
            }
            if (IsCollectionItem && !IsAttribute)
            {
                if (Instance == null)
                {
                    return;
                }
                if (remove)
                {
                    ConfigManager.RemoveFromCollection(owner, Instance);
                }
                else if (!ConfigManager.IsCollectionContainsItem(owner, Instance))
                {
                    ConfigManager.AddToCollection(owner, Instance);
                }
                return;
            }
            IPropertyAccessor property = ModelSerializer.GetTypeAccessor(owner.GetType())?.GetProperty(Element.Name);
            if (property != null && (!remove || !property.GetPropertyType().IsValueType))
            {
                property.SetPropertyValue(owner, remove ? null : Instance);
            }
        }

        #endregion

        #region Restrictions

        public bool HasRestrictions => _restrictions.Count > 0;

        public bool IsRestrictionMember => _attrRestrictions != null && _attrRestrictions.Length > 0;

        public IEnumerable<RestrictionInfo> GetRestrictions()
        {
            return _restrictions;
        }

        public void AddRestriction(UniqueRestrictionAttribute restriction)
        {
            _restrictions.Add(new RestrictionInfo(restriction));
        }

        public void SetAttrRestrictions(string[] restrictions)
        {
            _attrRestrictions = restrictions;
        }

        /// <summary>
        /// The ids of the restrictions this attribute is part of.
        /// </summary>
        public IEnumerable<string> GetAffectedRestrictions()
        {
            return _attrRestrictions ?? new string[0];
        }

        /// <summary>
        /// Registers an attribute of this element as part of the key of each restriction it names.
        /// </summary>
        public void AddRestrictionMember(ConfigurationElementInfo attrInfo)
        {
            foreach (string restrictionId in attrInfo.GetAffectedRestrictions())
            {
                List<ConfigurationElementInfo> members;
                if (!_restrictionMembers.TryGetValue(restrictionId, out members))
                {
                    members = new List<ConfigurationElementInfo>();
                    _restrictionMembers[restrictionId] = members;
                }
                members.RemoveAll(m => string.Equals(m.Path, attrInfo.Path, StringComparison.OrdinalIgnoreCase));
                members.Add(attrInfo);
            }
        }

        /// <summary>
        /// The element's key for the restriction: the values of its member attributes, compared
        /// without regard to case. A released or deleted element gives none.
        /// </summary>
        public List<UniqueElementEntry> GetUniqueEntries(string restrictionId)
        {
            var result = new List<UniqueElementEntry>();
            if (IsDisposed || (Element != null && Element.IsDeleted))
            {
                return result;
            }
            List<ConfigurationElementInfo> members;
            if (!_restrictionMembers.TryGetValue(restrictionId, out members) || members.Count == 0)
            {
                return result;
            }
            string key = string.Join("|", members.Select(m => Convert.ToString(m.Instance).ToLowerInvariant()));
            foreach (RestrictionInfo restriction in _restrictions.Where(r => r.RestrictionId == restrictionId))
            {
                result.Add(new UniqueElementEntry(key, restriction, this));
            }
            return result;
        }

        public List<UniqueElementEntry> GetUniqueKeys(string restrictionId)
        {
            return GetUniqueEntries(restrictionId);
        }

        #endregion

        #region Creation

        /// <summary>
        /// The info of an element: path, category and audit settings come from the parent unless
        /// the property's marker names its own; the restrictions come from the object's type.
        /// </summary>
        public static ConfigurationElementInfo CreateElementInfo(CreateElementArguments args, ConfigurationElement element, object instance)
        {
            ConfigurationElementInfo parent = args.ParentInfo;
            ConfigElementAttribute attribute = args.PropertyAttribute;
            var info = new ConfigurationElementInfo
            {
                ParentElement = parent,
                IsPsuadoKey = args.IsPsuadoKey,
                PropertyAttribute = attribute,
                IsSubTreeRoot = args.IsSubTreeRoot,
                Element = element,
                Instance = instance,
                IsElement = true
            };
            string category = string.Empty;
            AuditSettings auditSettings = new AuditSettings();
            if (parent != null)
            {
                info.Path = CombinePath(parent.Path, element.Name);
                category = parent.Category;
                if (parent.AuditSettings != null)
                {
                    auditSettings = parent.AuditSettings;
                }
                info.IsCollectionItem = parent.IsCollection;
            }
            else
            {
                info.IsCollectionItem = args.IsCollectionItem;
                info.Path = args.Name;
            }
            if (attribute != null)
            {
                if (!string.IsNullOrEmpty(attribute.Category))
                {
                    category = attribute.Category;
                }
                if (attribute.AuditSettings != null)
                {
                    auditSettings = attribute.AuditSettings;
                }
                info.IsCollection = attribute.IsCollection;
            }
            info.Category = category;
            info.AuditSettings = auditSettings;
            if (string.IsNullOrEmpty(auditSettings.AuditName))
            {
                auditSettings.AuditName = element.Name;
            }
            if (instance != null)
            {
                foreach (UniqueRestrictionAttribute restriction in instance.GetType().GetCustomAttributes(typeof(UniqueRestrictionAttribute), true))
                {
                    info.AddRestriction(restriction);
                }
            }
            return info;
        }

        /// <summary>
        /// The info of an attribute value, registered with its parent when it is part of a unique
        /// key.
        /// </summary>
        public static ConfigurationElementInfo CreateAttributeInfo(ConfigurationElementInfo parent, ConfigurationElement element, PropertyInfo property, object value)
        {
            var info = new ConfigurationElementInfo
            {
                Path = CombinePath(parent.Path, element.Name),
                Element = element,
                Instance = value,
                ParentElement = parent,
                IsAttribute = true
            };
            string category = parent.Category;
            AuditSettings auditSettings = parent.AuditSettings ?? new AuditSettings();
            if (property != null)
            {
                var attribute = (ConfigAttributeAttribute)Attribute.GetCustomAttribute(property, typeof(ConfigAttributeAttribute), true);
                if (attribute != null)
                {
                    if (!string.IsNullOrEmpty(attribute.Category))
                    {
                        category = attribute.Category;
                    }
                    if (attribute.AuditSettings != null)
                    {
                        auditSettings = attribute.AuditSettings;
                    }
                    info.IsCollectionKeyAttribute = attribute.IsCollectionKey;
                }
                string[] restrictions = property.GetCustomAttributes(typeof(RestrictionMemberAttribute), true)
                    .Cast<RestrictionMemberAttribute>().Select(r => r.RestrictionId).ToArray();
                if (restrictions.Length > 0)
                {
                    info.SetAttrRestrictions(restrictions);
                    element.Restrictions = restrictions;
                    parent.AddRestrictionMember(info);
                }
            }
            info.Category = category;
            info.AuditSettings = auditSettings;
            if (string.IsNullOrEmpty(auditSettings.AuditName))
            {
                auditSettings.AuditName = element.Name;
            }
            return info;
        }

        private static string CombinePath(string parentPath, string name)
        {
            string path = parentPath ?? string.Empty;
            if (path.StartsWith("\\"))
            {
                path = path.Substring(1);
            }
            return path + "\\" + name;
        }

        #endregion

        /// <summary>
        /// 32-bit FNV-1a over the string's characters.
        /// </summary>
        private static uint ComputeHash(string value)
        {
            uint hash = 2166136261;
            foreach (char c in value)
            {
                hash = (c ^ hash) * 16777619;
            }
            return hash;
        }
    }
}
