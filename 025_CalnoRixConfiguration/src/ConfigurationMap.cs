/*
 * Indexes ConfigurationElementInfo entries four ways: by lower-cased path (the primary index,
 * which Count reports), by element ID, by backward-compatibility hash and, for elements that have
 * an instance, by that instance object. It also registers each entry with count_restrictions under
 * every restriction ID the entry carries. AddElement and RemoveElement keep all of these indexes
 * in step and also maintain the parent-child links. Subtree queries walk GetChildren from a
 * starting entry. ScanForConflicts turns updates or check-in reports into the set of restriction
 * IDs they touch and asks count_restrictions to check each one for duplicate unique keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CalnoRix.Configuration.Communicaton;

namespace CalnoRix.Configuration
{
	public class ConfigurationMap
	{
		/// <summary>
		/// Primary index, keyed by lower-cased path so that lookups ignore case; Count, GetItems
		/// and Merge all read it.
		/// </summary>
		private Dictionary<string, ConfigurationElementInfo> pathMap = new Dictionary<string, ConfigurationElementInfo>();
		/// <summary>
		/// Holds only entries with IsElement set and a non-null Instance, looked up with the
		/// instance's own Equals and GetHashCode.
		/// </summary>
		private Dictionary<object, ConfigurationElementInfo> instanceMap = new Dictionary<object, ConfigurationElementInfo>();
		/// <summary>
		/// Keyed by ElementID exactly as given, so ID lookups are case-sensitive, unlike path
		/// lookups.
		/// </summary>
		private Dictionary<string, ConfigurationElementInfo> idMap = new Dictionary<string, ConfigurationElementInfo>();
        /// <summary>
        /// Keyed by BackwardCompatibilityHash; when two entries share a hash, the later one takes
        /// the slot.
        /// </summary>
        private Dictionary<Int32, ConfigurationElementInfo> hashMap = new Dictionary<Int32, ConfigurationElementInfo>();
        /// <summary>
        /// Restriction-ID groups, updated by every add and remove so that ScanForConflicts sees the
        /// current entries.
        /// </summary>
        private count_restrictions map_restrictions = new count_restrictions();
		/// <summary>
		/// DetachUpdatedElement reads this through the entry's Map to construct its
		/// ModelSerializer.
		/// </summary>
		private int _modelRevision = 0;

		public ConfigurationMap()
		{ }

		public int Count
		{
			get
			{
				return pathMap.Count;
			}
		}

		public int ModelRevision
		{
			get
			{
				return _modelRevision;
			}
			set
			{
				_modelRevision = value;
			}
		}

		/// <summary>
		/// Adds or replaces the entry at info.Path. If the path is already taken, the old entry is
		/// first taken out of the ID, hash, instance, parent-child and restriction indexes, so none
		/// of them keeps pointing at it. Then info is stored everywhere and bound to its parent
		/// unless it is a subtree root.
		/// </summary>
		internal void AddElement(ConfigurationElementInfo info)
		{
			// Lower-casing makes "Root\\Item" and "root\\item" land in the same slot.
			string path = Convert.ToString(info.Path).ToLower();
			ConfigurationElementInfo oldInfo;
			if (pathMap.TryGetValue(path, out oldInfo))
			{
                bool removedId = idMap.Remove(oldInfo.ElementID);
                bool removedHash = hashMap.Remove(oldInfo.BackwardCompatibilityHash);
                if (oldInfo.IsElement)
                {
                    if (oldInfo.Instance != null)
                    {
                        info.Map = null;
                        instanceMap.Remove(oldInfo.Instance);
                    }
                }
				if (oldInfo.ParentElement != null)
				{
					oldInfo.ParentElement.RemoveChild(oldInfo.Path);
				}
				map_restrictions.remove_element(oldInfo);
			}

			pathMap[path] = info;
			idMap[info.ElementID] = info;
            hashMap[info.BackwardCompatibilityHash] = info;
            // Marks this map as the owner of the entry; DetachUpdatedElement reaches ModelRevision
            // through this link.
            info.Map = this;
			map_restrictions.add_element(info);

			if(info.IsElement)
			{
				if (info.Instance != null)
				{
					instanceMap[info.Instance] = info;
				}
			}
			if (info.ParentElement != null)
			{
				// Subtree roots keep their ParentElement but are not registered as a child through
				// BindCildByType.
				if (!info.IsSubTreeRoot) 
				{ 
					info.ParentElement.BindCildByType(info);
				}
			}
		}

		// The serializers of the other versions add, merge, remove and move entries under these
		// names.
		internal void AddMappingItem(ConfigurationElementInfo info) => AddElement(info);

		internal void AddElementEntry(ConfigurationElementInfo info) => AddElement(info);

		/// <summary>
		/// Both names merge another map entry by entry; its entries replace any entries here that
		/// have the same path.
		/// </summary>
		internal void AddRange(ConfigurationMap other) => Merge(other);

		internal void AddMap(ConfigurationMap other) => Merge(other);

		/// <summary>
		/// Removes by the entry's path, so whatever entry currently sits at that path is removed,
		/// not necessarily this instance.
		/// </summary>
		internal void RemoveElementInfoEntry(ConfigurationElementInfo info) => RemoveElement(info.Path);

		internal void UpdateConfigurationElementPath(ConfigurationElementInfo info, string path) => SetElementPath(info, path);

		/// <summary>
		/// The entries whose parent path is the given path.
		/// </summary>
		internal List<ConfigurationElementInfo> GetElementInfoReferences(string path) => FindElementInfoByParentPath(path);

		/// <summary>
		/// Linear scan over every entry; only direct children match, because each key's parent path
		/// is compared with the whole lower-cased argument.
		/// </summary>
		internal List<ConfigurationElementInfo> FindElementInfoByParentPath(string path)
		{
			string parentPath = Convert.ToString(path).ToLower();
			return pathMap.Where(pair => ConfigurationPath.GetParentPath(pair.Key) == parentPath).Select(pair => pair.Value).ToList();
		}

		/// <summary>
		/// Empties every index but leaves ModelRevision, and the entries' own Map and parent links,
		/// as they are.
		/// </summary>
		public void Clear()
		{
			pathMap.Clear();
			instanceMap.Clear();
            hashMap.Clear();
			idMap.Clear();
			map_restrictions.clear();
		}

        /// <summary>
        /// Entries are shared, not copied: AddElement points each entry's Map at this map while
        /// other still indexes it.
        /// </summary>
        internal void Merge(ConfigurationMap other)
        {
            foreach (ConfigurationElementInfo info in other.pathMap.Values)
            {
                AddElement(info);
            }
        }

		/// <summary>
		/// Returns null when the ID is absent; a null id makes TryGetValue throw
		/// ArgumentNullException.
		/// </summary>
		public ConfigurationElementInfo FindElementById(string id)
		{
			ConfigurationElementInfo info = null;
			idMap.TryGetValue(id, out info);
			return info;
		}

		/// <summary>
		/// Returns configuration element info containig the model element for the potential update.
		/// </summary>
		public ConfigurationElementInfo FindElementByUpdate(ConfigurationElementUpdate update)
		{
			// A non-empty GUID wins: if no entry has that ID, null is returned without trying the
			// hash. Guid.ToString() gives the lower-case hyphenated form, so only IDs stored in
			// that form match.
			if (update.RequestElementGuid != Guid.Empty)
			{
				return FindElementById(update.RequestElementGuid.ToString());
			}
            ConfigurationElementInfo info = null;
            hashMap.TryGetValue(update.RequestElementHash, out info);
			return info;
		}

		public ConfigurationElementInfo FindElementByPath(string path)
		{
			// A null path is treated as the empty path, which lower-cases to the same key as "".
			if (path == null)
			{
				path = string.Empty;
			}
			path = path.ToLower();
			ConfigurationElementInfo info = null;
			pathMap.TryGetValue(path, out info);
			return info;
		}

		public ConfigurationElementInfo FindElementByObject(object configObject)
		{
            // Needed because Dictionary lookups throw on a null key.
            if (configObject == null)
            {
                return null;
            }

			ConfigurationElementInfo info = null;
			instanceMap.TryGetValue(configObject, out info);
			return info;
		}

		/// <summary>
		/// Paths with no entry are skipped; removed entries come back in the order of paths, and
		/// the sequence must not be a live view of pathMap.
		/// </summary>
		internal List<ConfigurationElementInfo> RemoveElements(IEnumerable<string> paths)
		{
            List<ConfigurationElementInfo> removedItems = new List<ConfigurationElementInfo>();
			foreach (string path in paths)
			{
				ConfigurationElementInfo removedInfo = RemoveElement(path);
				if (removedInfo != null)
				{
					removedItems.Add(removedInfo);	
				}
			}
            return removedItems;
		}

		/// <summary>
		/// Removes a single entry from every index and unlinks it from its parent, both from the
		/// parent's info and from the parent's model element. Children stay in the map;
		/// ReleaseElement removes a whole subtree. Returns null if the path is unknown.
		/// </summary>
		internal ConfigurationElementInfo RemoveElement(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentNullException("Element path is null. Remove element from configuraion mapping requires a valid name.");
			}
			string strPath = path.ToLower();
			ConfigurationElementInfo ret = null;
			if (pathMap.TryGetValue(strPath, out ret))
			{
				ret.Release();
				pathMap.Remove(strPath);
                bool removedId = idMap.Remove(ret.ElementID);
                bool removedHash = hashMap.Remove(ret.BackwardCompatibilityHash);

                if (ret.IsElement)
                {
                    if (ret.Instance != null)
                    {
                        // Map is cleared only for entries that have an instance; other removed
                        // entries keep pointing at this map.
                        ret.Map = null;
                        bool removed = instanceMap.Remove(ret.Instance);    
                    }
                }
				if (ret.ParentElement != null)
				{
					ret.ParentElement.RemoveChild(ret.Path);
                    if (ret.ParentElement.Element != null)
                    {
                        ret.ParentElement.Element.RemoveChild(ret.Element);
                    }
				}
				map_restrictions.remove_element(ret);
			}
			return ret;
		}

		public ConfigurationElementInfo FindParentElement(string path)
		{
			return FindElementByPath(ConfigurationPath.GetParentPath(path));
		}

		/// <summary>
		/// An empty or null path returns a copy of every entry. Otherwise it returns the entry and
		/// all its descendants keyed by lower-cased path, or an empty dictionary when the path is
		/// unknown.
		/// </summary>
		internal Dictionary<string, ConfigurationElementInfo> GetSubItems(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return GetItems();
			}
			ConfigurationElementInfo el = FindElementByPath(path);
			Dictionary<string, ConfigurationElementInfo> ret = new Dictionary<string,ConfigurationElementInfo>();
			if (el != null)
			{
				AddSubItem(ret, el);
			}
			return ret;
		}

		/// <summary>
		/// Removes info and its whole subtree. For example, "a" with child "a\\b" removes both
		/// keys; the key list is a separate dictionary, so removing while iterating is allowed.
		/// </summary>
		internal void ReleaseElement(ConfigurationElementInfo info)
		{
			var subitems = GetSubItems(info.Path);
			RemoveElements(subitems.Keys);
		}

		/// <summary>
		/// Depth-first over GetChildren, using the same lower-cased keys as pathMap.
		/// </summary>
		private void AddSubItem(Dictionary<string, ConfigurationElementInfo> items, ConfigurationElementInfo el)
		{
			items[el.Path.ToLower()] = el;
			foreach (ConfigurationElementInfo subel in el.GetChildren())
			{
				AddSubItem(items, subel);
			}
		}

		/// <summary>
		/// Shallow copy, so callers may add or remove map entries while iterating the result.
		/// </summary>
		public Dictionary<string, ConfigurationElementInfo> GetItems()
		{
			Dictionary<string, ConfigurationElementInfo> ret = new Dictionary<string, ConfigurationElementInfo>();
			foreach (KeyValuePair<string, ConfigurationElementInfo> pair in pathMap)
			{
				ret[pair.Key] = pair.Value;
			}
			return ret;
		}

		/// <summary>
		/// Detaches values of generated update from active model.
		/// </summary>
		internal ConfigurationElementUpdateEventArgs DetachUpdatedElement(ConfigurationElementInfo elementInfo, object newValue, long inpVersion)
		{
            // Builds a separate tree and map for newValue using the old entry's clone arguments
            // and the given version. It removes the old subtree from this map, raising Remove
            // events, then adds every entry of the new map, raising Add events, and finally
            // attaches the new element under the old parent's model element.
            ConfigurationElementUpdateEventArgs ret = null;
			CreateElementArguments args = elementInfo.GetCloneArgs();
			args.Version = inpVersion;
			ModelSerializer serializer = new ModelSerializer(elementInfo.Map.ModelRevision);
			ConfigurationElement newElement = serializer.CreateElementTree(newValue.GetType(), newValue, args);
			ConfigurationMap map = serializer.map;
			// Taken before the old subtree is removed.
			ConfigurationElementInfo parentInfo = elementInfo.ParentElement;
			// The new entry is looked up at the old element's path in the serializer's map, not in
			// this one.
			ConfigurationElementInfo newInfo = map.FindElementByPath(elementInfo.Element.Path);
			ret = new ConfigurationElementUpdateEventArgs(newInfo, newElement, UpdateRequestType.Update, true);

			ret.ImplicitUpdates = new List<ConfigurationElementUpdateEventArgs>();
			// GetSubItems returns a snapshot, so RemoveElement may run inside this loop.
			foreach (KeyValuePair<string, ConfigurationElementInfo> removedInfoPair in GetSubItems(elementInfo.Element.Path))
			{
				ret.ImplicitUpdates.Add(new ConfigurationElementUpdateEventArgs(removedInfoPair.Value, UpdateRequestType.Remove, true));
				ConfigurationElementInfo removedInfo = RemoveElement(removedInfoPair.Key);
			}
			// Includes newInfo itself; AddElement replaces any entry that is still at the same
			// path.
			foreach (KeyValuePair<string, ConfigurationElementInfo> newPair in map.GetItems())
			{
				ret.ImplicitUpdates.Add(new ConfigurationElementUpdateEventArgs(newPair.Value, UpdateRequestType.Add, true));
				AddElement(newPair.Value);
			}
			if (parentInfo != null)
			{
				// AddElement already linked the infos through BindCildByType; this line adds the
				// model element to the parent's Children.
				parentInfo.Element.Children.Add(newInfo.Element);
			}
            return ret; 
		}

		/// <summary>
		/// Removes nothing from the map: it returns the direct children of the entry at path, or an
		/// empty list when no entry is there.
		/// </summary>
		internal List<ConfigurationElementInfo> RemoveSubelements(string path)
		{
			var removedInfo = FindElementByPath(path);
			if (removedInfo == null)
				return new List<ConfigurationElementInfo>();
			return removedInfo.GetChildren();
		}

		/// <summary>
		/// Moves info and, recursively, its children to a new path, re-keying only pathMap, since
		/// the ID and hash keys do not depend on the path. For example, moving "a\\b" with a child
		/// named "x" to "c" puts the child at "c\\x". An empty path is ignored; a path held by
		/// another entry throws.
		/// </summary>
		internal void SetElementPath(ConfigurationElementInfo info, string path)
		{
			ConfigurationElementInfo current = FindElementByPath(path);
            if (string.IsNullOrEmpty(path))
			    return;
            // When the same entry is already at the target path, it returns without touching the
            // children.
            if (current != null)
			{
				if (current != info)
				{
					StringBuilder err = new StringBuilder();
                    var sw = err.AppendFormat("Could not change element path, there is another element for the specified path.\r\n");
					sw.AppendFormat("Uncommited element:\r\nPath: {0}\r\nCategory {1}\r\nType {2}", info.Path, info.Category, (info.Element == null) ? "" : info.Element.TypeName);
					err.AppendLine();
					sw.AppendFormat("New path: {0}\r\nCategory: {1}\r\nObject type: {2}", path, current.Category, (current.Element == null) ? "" : current.Element.TypeName);
					throw new Exception(err.ToString());
				}
				return;
			}
			
			// The old key is taken from Element.Path rather than info.Path.
			string lastPath = info.Element.Path.ToLower();
			path = path.ToLower();
			info.Element.Path = path;
			info.Path = path;
			pathMap.Remove(lastPath);
			pathMap[path] = info;
			foreach (ConfigurationElementInfo child in info.GetChildren())
			{
				SetElementPath(child, path + "\\" + child.Element.Name);
			}
		}

		public ConfigurationConflictsCollection ScanForConflicts(ElementsUpdateCollection updates)
		{
            Dictionary<string, string> changed_or_new_elements = get_changed_or_new_elements(updates);
            // With no affected restrictions, an empty collection is returned without scanning.
            return (changed_or_new_elements.Count == 0) ? new ConfigurationConflictsCollection() : this.ScanForConflicts(changed_or_new_elements.Keys);
        }

        public ConfigurationConflictsCollection ScanForConflicts(CheckInReport report)
        {
            // Restriction IDs from committed and external updates are merged; the dictionary keys
            // collapse duplicates.
            Dictionary<string, string> changed_or_new_elements = get_changed_or_new_elements(report.CommitedUpdates);
            foreach (KeyValuePair<string, string> pair in get_changed_or_new_elements(report.ExternalUpdates))
            {
                changed_or_new_elements[pair.Key] = pair.Value;
            }
            return this.ScanForConflicts(changed_or_new_elements.Keys);
        }

        public ConfigurationConflictsCollection ScanForConflicts()
        {
            // Full scan over every restriction ID that currently has at least one element.
            return this.ScanForConflicts(this.map_restrictions.GetRestrictions());
        }

        /// <summary>
        /// Used as a set of restriction IDs, with key and value equal. Updates whose path has no
        /// entry are ignored. An entry that owns restrictions contributes its own IDs; only an
        /// entry without them contributes its affected restrictions.
        /// </summary>
        private Dictionary<string, string> get_changed_or_new_elements(ElementsUpdateCollection updates)
        {
            Dictionary<string, string> changed_or_new_elements = new Dictionary<string, string>();
            foreach (ConfigurationElementUpdate update in updates)
            {
                ConfigurationElementInfo info = null;
                if ((info = (this.FindElementByPath(update.ElementPath))) != null)
                {
                    if (info.HasRestrictions || info.IsRestrictionMember)
                    {
                        if (info.HasRestrictions)
                        {
                            foreach (RestrictionInfo ri in info.GetRestrictions())
                            {
                                changed_or_new_elements[ri.RestrictionId] = ri.RestrictionId;
                            }
                        }
                        else
                        {
                            foreach (string key in info.GetAffectedRestrictions())
                            {
                                changed_or_new_elements[key] = key;
                            }
                        }
                    }
                }
            }
            return changed_or_new_elements;
        }

		private ConfigurationConflictsCollection ScanForConflicts(IEnumerable<string> changedOrNewElements )
		{
            ConfigurationConflictsCollection ret = new ConfigurationConflictsCollection();
            // A null sequence yields an empty collection.
            if(changedOrNewElements != null)
            {
		        foreach(string restriction_key in changedOrNewElements)
		        {
                    ConfigurationConflictsCollection conflicts_per_restriction = map_restrictions.ScanForConflicts(restriction_key);
                    ret.Merge(conflicts_per_restriction);    
		        }
            }
			return ret;
		}
	}
}
