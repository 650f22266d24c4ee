/*
 * Converts between annotated configuration objects and trees of ConfigurationElement nodes, and
 * records a ConfigurationElementInfo for each node in a ConfigurationMap. CreateElementTree reads
 * an object through reflection. Properties marked ConfigAttributeAttribute become attribute
 * leaves. Properties marked ConfigElementAttribute become nested elements, or containers whose
 * items are named by MatchCollectionItems. CreateInstance goes the other way: it resolves each
 * element's TypeName, instantiates it and fills its properties through CreateChildInstance, which
 * drops children that fail TryInstantiateElement. The remaining helpers look up attributes, clone
 * and sync attribute-marked properties, cache type-name lookups, convert hex and describe a type's
 * element structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using CalnoRix.Configuration.Audit;
using CalnoRix.General;
using System.Collections.Concurrent;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// Every member is static; the only shared state is the HashTypeNames cache.
	/// </summary>
	public class ConfigManager
	{
		#region CreateTreeFormInstance

		/// <summary>
		/// Maps a type name to its resolved Type for GetTypeFromName. Failed lookups are stored as
		/// null too, so a name that once failed keeps returning null even if a matching assembly
		/// loads later.
		/// </summary>
		private static ConcurrentDictionary<string, Type> HashTypeNames = new ConcurrentDictionary<string, Type>();

		/// <summary>
		/// Returns null for a null instance. Otherwise it builds the element for the instance and
		/// registers its info before visiting properties, so each child's info can take this
		/// element's info as parent. Child elements recurse with fresh CreateElementArguments, and
		/// every level shares args.PsuedoKeyLookup.
		/// </summary>
		public static ConfigurationElement CreateElementTree(Type type, object instance, ConfigurationMap map, CreateElementArguments args)
		{
		    if (instance == null)
		      return null;
		    var result = new ConfigurationElement(args.Version);
		    result.Name = args.Name;
		    result.IsPsuadoKey = args.IsPsuadoKey;
		    // The instance is non-null here, so its runtime type always replaces the type
		    // argument, and derived-type properties are included.
		    if (instance != null)
		      type = instance.GetType();
		    var props = type.GetProperties();
		    result.SetInstance(instance, type);

		    var elementInfo = ConfigurationElementInfo.CreateElementInfo(args, result, instance);
		    // This is cleared on the caller's args object after this element's info is built from
		    // it. Any later element created with the same args object is not treated as a subtree
		    // root.
		    args.IsSubTreeRoot = false;
		    map.AddElementEntry(elementInfo);
		    result.Path = elementInfo.Path;

		    foreach (var prop in props)
		    {
				ConfigElementAttribute childAttrib = null;
				var element = new ConfigurationElement(args.Version);
				// An attribute property becomes a leaf child whose Data is the current property
				// value. Its info is created as an attribute of this element's info.
				if (HasPrimitiveAttribute(prop))
				{
					element.Name = prop.Name;
					element.Data = prop.GetValue(instance, null);
					element.SetInstance(element.Data, prop.PropertyType);
					element.IsAttribute = true;
					result.Children.Add(element);
					var eInfo = ConfigurationElementInfo.CreateAttributeInfo(elementInfo, element, prop, element.Data);
					map.AddElementEntry(eInfo);
					element.Path = eInfo.Path;
				}
				else if (HasChildAttribute(prop, out childAttrib))
				{
					// A null child property produces no element and no map entry.
					object childInstance = prop.GetValue(instance, null);

					if (childInstance != null)
					{
						ConfigurationElementInfo childElementInfo = null;
						var childArgs = new CreateElementArguments(elementInfo, childAttrib, prop.Name, args.Version);
						childArgs.PsuedoKeyLookup = args.PsuedoKeyLookup;

						if (!childAttrib.IsCollection)
						{
							element = CreateElementTree(prop.PropertyType, childInstance, map, childArgs);
							element.Name = prop.Name;
							result.Children.Add(element);
							childElementInfo = ConfigurationElementInfo.CreateElementInfo(childArgs, element, childInstance);
							map.AddElementEntry(childElementInfo);
						}
						else
						{
							element = new ConfigurationElement(args.Version);
							element.IsContainter = true;
							element.Name = prop.Name;

							element.SetInstance(childInstance, prop.PropertyType);
							// For an IDictionary this yields only the Values; item names come from
							// MatchCollectionItems, not from the dictionary keys.
							object[] children = GetCollectionItems(childInstance);
							childElementInfo = ConfigurationElementInfo.CreateElementInfo(childArgs, element, childInstance);
							map.AddElementEntry(childElementInfo);
							element.Path = childElementInfo.Path;

							Type colType = null;
							if (children != null)
							{
								// Gives each item a stable name where a previously known element
								// matches it, and a new GUID otherwise.
								Dictionary<string, object> colItems = MatchCollectionItems(childElementInfo, children, args);
								CreateElementArguments colItemArgs = new CreateElementArguments(childElementInfo, args.Version);
								colItemArgs.PsuedoKeyLookup = args.PsuedoKeyLookup;
								colItemArgs.IsCollectionItem = true;
								// The same colItemArgs object is reused for every item; only Name
								// changes per iteration.
								colItemArgs.IsPsuadoKey = true;
								foreach (var colItem in colItems)
								{
									var child = colItem.Value;
									if (child == null)
										continue;
									colItemArgs.Name = colItem.Key;
									ConfigurationElement childEl = null;
									ConfigurationElementInfo chEI = null;

									// By-value items are not recursed into. The item itself is
									// stored as Data, typed by the collection's element type,
									// which is computed once per collection.
									if (childAttrib.CollectionItemByVal)
									{
										if (colType == null)
											colType = GetCollectionElementType(prop.PropertyType);
										childEl = new ConfigurationElement(args.Version);
										childEl.Name = colItemArgs.Name;
										childEl.IsAttribute = false;
										childEl.Data = child;
										childEl.SetInstance(child, colType);
										chEI = ConfigurationElementInfo.CreateElementInfo(colItemArgs, childEl, child);
									}
									else
									{
										// The recursive call registers the item's info itself. It
										// is fetched back by path so IsElement can be set and the
										// path copied.
										childEl = CreateElementTree(child.GetType(), child, map, colItemArgs);
										chEI = map.FindElementByPath(childEl.Path);
									}

									chEI.IsElement = !childAttrib.CollectionItemByVal;
									map.AddElementEntry(chEI);
									element.Children.Add(childEl);
									childEl.Path = chEI.Path;
								}
							}

							result.Children.Add(element);
						}
					}
				}
		    }
		    return result;
		}


		/// <summary>
		/// Names the new collection items by reusing the element names recorded in PsuedoKeyLookup
		/// under the collection's path. With no lookup, every item gets a new GUID. Keyed items
		/// match existing infos by key. Pseudo-keyed items match the first remaining info whose
		/// instance Equals them. Example: the existing infos are "x1" with key "db" and "x2"
		/// holding object p. The new items are [item with key "db", p, q]. The result is {"x1": db
		/// item, "x2": p, new GUID: q}.
		/// </summary>
		private static Dictionary<string, object> MatchCollectionItems(ConfigurationElementInfo colElInfo, object[] newCollectionItems, CreateElementArguments args)
		{
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (newCollectionItems == null)
				return result; 

		    List<ConfigurationElementInfo> colChildrenInfos = null;
			
			if(args.PsuedoKeyLookup == null)
				colChildrenInfos = new List<ConfigurationElementInfo>();
			else
				colChildrenInfos = args.PsuedoKeyLookup.GetElementInfoReferences(colElInfo.Path);
			
			// Only existing entries with a real key are indexed. Entries with pseudo keys can only
			// be matched by Equals in the loop below.
			Dictionary<string, ConfigurationElementInfo> mappedExixtingItems = new Dictionary<string, ConfigurationElementInfo>();
			foreach(var childEl in colChildrenInfos)
			{
				if(childEl.Instance != null)
				{
					bool isPsuado;
					var key = GetCollectionItemName(childEl.Instance, out isPsuado);
					if(!isPsuado)
					{
						mappedExixtingItems[key] = childEl;
					}
				}
			}
			
			// Two new items with the same key both resolve to the same existing name, so only the
			// later one remains in the result.
			foreach (var newChild in newCollectionItems)
			  {
				// Resets for each item, so the Equals search always scans the remaining infos from
				// the start.
				int i = 0;
				var mapSuccessfull = false;
				bool isPsuado;
				var hashKey = GetCollectionItemName(newChild, out isPsuado);
				if(!isPsuado)
				{
					ConfigurationElementInfo matchedElInfo;
					if(mappedExixtingItems.TryGetValue(hashKey, out matchedElInfo))	
					{
						result[matchedElInfo.Element.Name] = newChild;
						colChildrenInfos.Remove(matchedElInfo);
						mapSuccessfull = true;
					}
				}
				else
				{
					while (i < colChildrenInfos.Count)
					{
					  if (newChild.Equals(colChildrenInfos[i].Instance))
					  {
						result[colChildrenInfos[i].Element.Name] = newChild;
						// Removing the matched info stops two equal items from claiming the same
						// existing name.
						colChildrenInfos.RemoveAt(i);
						mapSuccessfull = true;
						break;
					  }
					  i++;
					}
				}
				if (!mapSuccessfull)
				{
					result[Guid.NewGuid().ToString()] = newChild;
				}
			  }
			  return result;
		  }

		/// <summary>
		/// Finds the key in this order: IKeyedItem.GetKey, then the property named by
		/// ConfigElementKeyAttribute, converted with Convert.ToString. If neither applies, or
		/// reading the property throws, it returns a new GUID and sets isPsuado, so the name
		/// differs on every call.
		/// </summary>
		public static string GetCollectionItemName(object listItem, out bool isPsuado)
		{
			isPsuado = false;

			if (listItem is IKeyedItem)
			{
			  return ((IKeyedItem)listItem).GetKey();
			}

			PropertyInfo keyProp;
			if (IsKeyedElement(listItem, out keyProp))
			{
				try
				{
				  return Convert.ToString(keyProp.GetValue(listItem, null));
				}
				catch
				{
				}
			}
			isPsuado = true;
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// A null object is never keyed.
		/// </summary>
		public static bool IsKeyedElement(object configObject, out PropertyInfo prop)
		{
			prop = null;
			if (configObject == null)
				return false;

		    return IsKeyedType(configObject.GetType(), out prop);
		}

	   /// <summary>
	   /// Only the first ConfigElementKeyAttribute found, inherited ones included, is used. The
	   /// result is true only if a public property with that name exists. An exception from the
	   /// property lookup, for example an ambiguous name, yields false.
	   /// </summary>
	   public static bool IsKeyedType(Type t, out PropertyInfo prop)
		{
			prop = null;
			var keyAttribs = t.GetCustomAttributes(typeof(ConfigElementKeyAttribute), true);
			if (keyAttribs.Length != 0)
			{
				var keyAttrib = keyAttribs[0] as ConfigElementKeyAttribute;
				try
				{
					prop = t.GetProperty(keyAttrib.KeyPropertyName);
					if (prop != null)
						return true;
				}
				catch
				{
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the type named by el.TypeName only when it can be assigned to defaultType. It
		/// does not fall back to defaultType: an unknown name or an incompatible type gives null.
		/// </summary>
		private static Type GetTypeToLoad(Type defaultType, ConfigurationElement el)
		{
			Type result = null;
			if (el != null)
			{
				if (
					((result = GetTypeFromName(el.TypeName)) != null) && 
					defaultType.IsAssignableFrom(result)
				)
					return result;
			}
			return null;
		}

		/// <summary>
		/// Instantiates the element's resolved type with its parameterless constructor, registers
		/// its info, then fills it. A container gets its items; otherwise each child is matched to
		/// the public property of the same name. Each child writes to its own temporary map, which
		/// is merged into map only after the property is set. A child that cannot be built or
		/// assigned leaves the property unchanged and adds no entries.
		/// </summary>
		public static object CreateInstance(Type type, ConfigurationElement el, ConfigurationMap map, CreateElementArguments args)
		 {
			Type t = GetTypeToLoad(type, el);
			if (t == null)
				return null;

			object newInstance = Activator.CreateInstance(t);
			if (el.IsContainter)
			{
				// A root container has no parent and no property attribute. A collection attribute
				// is made up for it so that CreateChildInstance can later read CollectionItemByVal
				// from the info.
				if (args.ParentInfo == null)
				{
					if (args.PropertyAttribute == null)
					{
					  args.PropertyAttribute = new ConfigElementAttribute();
					  args.PropertyAttribute.IsCollection = true;
					}
				}
			}

			ConfigurationElementInfo newElInfo = CalnoRix.Configuration.ConfigurationElementInfo.CreateElementInfo(args, el, newInstance);
			// Stored back into args so the caller can reach the info of the object just created.
			args.ElementInfo = newElInfo;
			map.AddElementEntry(newElInfo);

			if (el.IsContainter)
			{
			  AddCollectionItems(el, map, newInstance, newElInfo);
			}
			else
			{
			  foreach (var child in el.Children.Values)
			  {
				var tempMap = new ConfigurationMap();
				var infoProp = t.GetProperty(child.Name);
				if (infoProp == null)
				  continue;

				object value = null;
				if (child.IsAttribute)
				{
				  // Data is applied only if the target property is still marked as an attribute.
				  // Otherwise the child is skipped.
				  if (!HasPrimitiveAttribute(infoProp))
					continue;
				  value = child.Data;
				  var attribInfo = CalnoRix.Configuration.ConfigurationElementInfo.CreateAttributeInfo(newElInfo, child, infoProp, value);
				  tempMap.AddElementEntry(attribInfo);
				}
				else
				{
				  value = CreateChildInstance(newElInfo, infoProp, child, tempMap);
				  if (value == null)
					continue;
				}

				try
				{
				  // An exception here, for instance Data of a type the property cannot take, skips
				  // the child and discards its tempMap.
				  infoProp.SetValue(newInstance, value, null);
				  map.AddMap(tempMap);
				}
				catch (Exception)
				{
				}
			  }
			}
			return newInstance;
		  }

		/// <summary>
		/// Returns true for null. An IConfigurationElement first gets its OnAfterInstanceCreated
		/// hook. Only InvalidConfigurationElementException rejects the object; any other exception
		/// from the hook is ignored. The object is then rejected if a property marked NotNull, as
		/// attribute or element, is null, unless it is an IConfigurationElement whose
		/// AcceptMissingAttributes returns true.
		/// </summary>
		private static bool TryInstantiateElement(object instance)
		{
			if (instance != null)
			{
				if (instance is IConfigurationElement)
				{
					try
					{
						((IConfigurationElement)instance).OnAfterInstanceCreated();
					}
					catch (Exceptions.InvalidConfigurationElementException)
					{
						return false;
					}
					catch(Exception)
					{
					}
				}

				var props = instance.GetType().GetProperties();
				foreach (var prop in props)
				{
					ConfigAttributeAttribute attribAttrib;
					// The && clauses bind before ||, so either attribute kind with NotNull set
					// requires a value.
					if (GetAttribute<ConfigAttributeAttribute>(prop, out attribAttrib) && attribAttrib.NotNull || (
						GetAttribute<ConfigElementAttribute>(prop, out ConfigElementAttribute elementAttrib) && elementAttrib.NotNull))
					{
						if (prop.GetValue(instance, null) == null)
						{
							if (instance is IConfigurationElement)
							{
								if (!((IConfigurationElement)instance).AcceptMissingAttributes())
									return false;
							}
							else
								return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Handles three cases. With no property, the child is an item of the collection described
		/// by parent. A plain element property is built with CreateInstance and validated. A
		/// container property instantiates the collection and fills it. It returns null when the
		/// property lacks ConfigElementAttribute, the type cannot be resolved or validation fails.
		/// It throws when a collection item has no collection parent with an instance.
		/// </summary>
		public static object CreateChildInstance(ConfigurationElementInfo parent, PropertyInfo oProp, ConfigurationElement child, ConfigurationMap tempMap)
		{
			ConfigElementAttribute attrib = null;
			object newChildInstance = null;
			if (oProp == null)
			{
				if (parent == null || !parent.IsCollection || parent.Instance == null)
				{
				  throw new Exception("Could not create child instance. Child is collection item, but there is no refference to the parent collection.");
				}
				CreateElementArguments args = new CreateElementArguments(parent, child.Version);
				args.IsCollectionItem = true;

				// For a root container this is the attribute that CreateInstance made up.
				attrib = parent.PropertyAttribute as ConfigElementAttribute;
				object childInstance = null;
			  
				// The item type comes from the runtime type of the parent collection, not from the
				// declared property type.
				Type colItemType = GetCollectionElementType(parent.Instance.GetType());
				if (!attrib.CollectionItemByVal)
				{
				  childInstance = CreateInstance(colItemType, child, tempMap, args);
				  if(!TryInstantiateElement(childInstance))
				  {
					// A rejected object is logged as a "PartialObject" audit entry and its own
					// info is removed from tempMap. A null result is then ignored by
					// AddToCollection or skipped by CreateInstance.
					var entry = ConfigurationAuditFactory.Current.CreateEntry("PartialObject", child);
					ConfigurationAuditFactory.Current.FlushAudit(entry);
					var failedElementInfo = tempMap.FindElementByObject(childInstance);
					tempMap.RemoveElementInfoEntry(failedElementInfo);
				  	childInstance = null;
				  }
				  
				}
				else
				{
				  // By-value items are taken directly from Data and registered with IsElement
				  // false, matching CreateElementTree.
				  childInstance = child.Data;
				  var childInfo = CalnoRix.Configuration.ConfigurationElementInfo.CreateElementInfo(args, child, childInstance);
				  childInfo.IsElement = false;
				  tempMap.AddElementEntry(childInfo);
				}
				newChildInstance = childInstance;
			}
			else if (!child.IsContainter)
			{
				if (!GetAttribute<ConfigElementAttribute>(oProp, out attrib))
					return newChildInstance;
				newChildInstance = CreateInstance(oProp.PropertyType, child, tempMap, new CreateElementArguments(parent, attrib, child.Version));
				if(!TryInstantiateElement(newChildInstance))
				{
					var entry = ConfigurationAuditFactory.Current.CreateEntry("PartialObject", child);
					ConfigurationAuditFactory.Current.FlushAudit(entry);
					var failedElementInfo = tempMap.FindElementByObject(newChildInstance);
					tempMap.RemoveElementInfoEntry(failedElementInfo);
					newChildInstance = null;
				}
			}
			else
			{
				if (!GetAttribute<ConfigElementAttribute>(oProp, out attrib))
					return newChildInstance;
				Type t = GetTypeToLoad(oProp.PropertyType, child);
				if (t != null)
				{
					object col = Activator.CreateInstance(t);
					// colInfo exists before the items are built so each item refers to it as
					// parent. It enters tempMap only after them.
					var colInfo = ConfigurationElementInfo.CreateElementInfo(new CreateElementArguments(parent, attrib, child.Version), child, col);
					AddCollectionItems(child, tempMap, col, colInfo);
					tempMap.AddElementEntry(colInfo);
					newChildInstance = col;
				}
			}
			return newChildInstance;
		  }

		  /// <summary>
		  /// Builds each child as a collection item and adds it. Children that come back null are
		  /// dropped by AddToCollection.
		  /// </summary>
		  private static void AddCollectionItems(ConfigurationElement container, ConfigurationMap tempMap, object colInstance, ConfigurationElementInfo colElInfo)
		  {
			foreach (var child in container.Children.Values)
			{
			  object childInstance = null;
			  
				childInstance = CreateChildInstance(colElInfo, null, child, tempMap);
				AddToCollection(colInstance, childInstance);
			}
		  }

		  /// <summary>
		  /// Returns an empty array for null or non-enumerable input.
		  /// </summary>
		  private static object[] GetCollectionItems(object col)
		  {
			List<object> result = new List<object>();
			if (col != null)
			{
			  IEnumerable enm = null;
			  if (col is IDictionary)
				enm = ((IDictionary)col).Values;
			  else
				enm = col as IEnumerable;
			  if (enm != null)
			  {
				foreach (var item in enm)
				{
				  result.Add(item);
				}
			  }
			}
			return result.ToArray();
		}

		/// <summary>
		/// A null item is ignored. In a dictionary the key comes from GetCollectionItemName. An
		/// item without a real key is traced as an error and not added, and an existing key keeps
		/// its first item. An IList appends. Any other collection type is left unchanged.
		/// </summary>
		public static void AddToCollection(object colInstance, object item)
		{
			if (item == null)
			return;
			if (colInstance is IDictionary)
			{
			  bool isPsuado;
			  string key = CalnoRix.Configuration.ConfigManager.GetCollectionItemName(item, out isPsuado);
			  if (isPsuado)
			  {
				try
				{
					CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, string.Format("Failed to add collection item with type name: {0} to collection with type name: {1}.", item.GetType().Name, colInstance.GetType().Name));
				}
				catch
				{
				}
				return;
			  }

			  IDictionary col = colInstance as IDictionary;
			  if (!col.Contains(key))
					col.Add(key, item);
			}
			else if (colInstance is IList)
			{
			  int index = (colInstance as IList).Add(item);
			}
		}

		/// <summary>
		/// In a dictionary, items without a real key are never removed. IList.Remove matches by the
		/// list's own equality.
		/// </summary>
		public static void RemoveFromCollection(object colInstance, object item)
		{
		  if (colInstance is IDictionary)
		  {
			bool isPsuado;
			string key = CalnoRix.Configuration.ConfigManager.GetCollectionItemName(item, out isPsuado);
			if (isPsuado)
			  return;
			IDictionary col = colInstance as IDictionary;
			if (col.Contains(key))
			  col.Remove(key);
		  }
		  else if (colInstance is IList)
		  {
			(colInstance as IList).Remove(item);
		  }
		}

		/// <summary>
		/// Dictionary items match by key. List items match by reference (== on object), so an equal
		/// but distinct object is reported as absent.
		/// </summary>
		public static bool IsCollectionContainsItem(object colInstance, object item)
		{
			if (colInstance is IDictionary)
			{
				bool isPsuado;
				string key = CalnoRix.Configuration.ConfigManager.GetCollectionItemName(item, out isPsuado);
				if (isPsuado)
					return false;
				return (colInstance as IDictionary).Contains(key);
			}
			else if (colInstance is IList)
			{
				var en = (colInstance as IList).GetEnumerator();
				while (en.MoveNext())
				{
					if (en.Current == item)
						return true;
				}
			}
			return false;
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Returns the first ConfigurationRootAttribute, inherited ones included, or null.
		/// </summary>
		public static ConfigurationRootAttribute GetConfigurationRootParameters(Type t)
		{
		    var rootAttribs = t.GetCustomAttributes(typeof(ConfigurationRootAttribute), true);
		    if (rootAttribs == null || rootAttribs.Length == 0)
		      return null;
		    return rootAttribs[0] as ConfigurationRootAttribute; 
		}

		/// <summary>
		/// Returns an empty list, never null, for a null type or a type with no matching attribute.
		/// </summary>
		public static List<T> GetTypeAttributes<T>(Type t) where T : Attribute
		{
			List<T> result = new List<T>();
			if (t == null)
				return result;
			var attrs = t.GetCustomAttributes(typeof(T), true);

			if (attrs == null || attrs.Length == 0)
				return result;

			foreach(var attrib in attrs)
			{
				result.Add(attrib as T);
			}
		
			return result;
		}

		private static bool HasChildAttribute(PropertyInfo prop)
		{
		  return HasAttribute(prop, typeof(ConfigElementAttribute));
		}

		private static bool HasChildAttribute(PropertyInfo prop, out ConfigElementAttribute attrib)
		{
		  return GetAttribute<ConfigElementAttribute>(prop, out attrib);
		}

		private static bool HasPrimitiveAttribute(PropertyInfo prop)
		{
		  return HasAttribute(prop, typeof(ConfigAttributeAttribute));
		}

		private static bool HasPrimitiveAttribute(PropertyInfo prop, out ConfigAttributeAttribute attrib)
		{
		  return GetAttribute<ConfigAttributeAttribute>(prop, out attrib);
		}

		private static bool HasAttribute(PropertyInfo item, Type aType)
		{
			if (item == null)
				return false;
			var lst = item.GetCustomAttributes(aType, true);
	        return (lst != null && lst.Length > 0);
		}

		/// <summary>
		/// Returns the first attribute of type T. It returns false with a null attrib when the
		/// property is null or has no such attribute.
		/// </summary>
		public static bool GetAttribute<T>(PropertyInfo item, out T attrib) where T : Attribute
		{
	        attrib = null;
	        if (item == null)
	          return false;
	        var attribs = item.GetCustomAttributes(typeof(T), true);
            if (attribs != null)
	        {
	          foreach (var attr in attribs)
	          {
	            attrib = attr as T;
	            return true;
	          }
	        }
	        return false;
		}

		/// <summary>
		/// Returns false without touching the list when the list is null. When item is null it also
		/// returns false, and the list is not cleared. Otherwise it replaces the list's contents
		/// and reports whether any attribute was found.
		/// </summary>
		public static bool GetAllAttributes<T>(PropertyInfo item, List<T> list) where T : Attribute
		{
			
			if (list == null)
				return false;
			
	        if (item == null)
	          return false;
			
			list.Clear();
			
	        var attribs = item.GetCustomAttributes(typeof(T), true);

			if(attribs != null)
			{
				foreach(var attr in attribs)
				{
					T t = attr as T;
					if(t != null)
					{
						
						list.Add(t);
					}
				}
			}
			
			return list.Count > 0; 
		}

	    /// <summary>
	    /// Arrays give their element type. Other types walk up the base types to the first generic
	    /// one and take its last type argument, so List&lt;Foo&gt; and Dictionary&lt;string,
	    /// Foo&gt; both give Foo. A type with no generic base gives object.
	    /// </summary>
	    private static Type GetCollectionElementType(Type t)
	    {
          if (t.IsArray)
          {
            return t.GetElementType();
          }
          else
          {
            Type type = t;
            while (type != typeof(object))
            {
              if (type.IsGenericType)
              {
                Type[] genArgs = type.GetGenericArguments();
	              if (genArgs == null || genArgs.Length == 0)
		              break;
	              return genArgs[genArgs.Length - 1];
              }
              type = type.BaseType;
            }
          }
          return typeof(object);
	    }

		/// <summary>
		/// Returns null for a null name before reaching the cache, since ConcurrentDictionary
		/// rejects null keys. Empty names, unresolved names and names whose lookup throws are
		/// cached as null. Type.GetType is tried first, then every loaded assembly.
		/// </summary>
		public static Type GetTypeFromName(string sName)
		{
			if (sName == null)
				return null;
			return HashTypeNames.GetOrAdd(sName, (name) =>
			{
				if (string.IsNullOrEmpty(name))
					return null;
				try
				{
					Type t = Type.GetType(name);
					if (t == null)
						t = SearchForType(name);
					return t;
				}
				catch (Exception)
				{
					return null;
				}
			});
		}

		/// <summary>
		/// Searches by full name in the order GetAssemblies returns and takes the first match.
		/// Assemblies not yet loaded are not searched.
		/// </summary>
		private static Type SearchForType(string typeFullName)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = a.GetType(typeFullName);
				if (t != null)
					return t;
			}
			return null;
		}

		/// <summary>
		/// Copies each attribute-marked property whose values differ from source to target, using
		/// the properties of the declared T. It returns true if any value changed. Value-type T or
		/// a null argument returns false, and element-marked properties are left unchanged.
		/// </summary>
		public static bool SyncElementAttributes<T>(T sourceObj, T targetObj)
		{
			var type = typeof(T);
			if(type.IsValueType)
				return false;
			if (sourceObj == null || targetObj == null)
				return false;
			bool result = false;
			var props = type.GetProperties();
			foreach (var prop in props)
			{

				if (HasPrimitiveAttribute(prop))
				{
					object sourceValue = null;
					object targetValue = null;
					object newValue = null;
					sourceValue = prop.GetValue(sourceObj, null);
					targetValue = prop.GetValue(targetObj, null);

					if (!AreEqual(sourceValue, targetValue))
					{
						// With primitive set, CloneObject returns the value itself, so
						// reference-type values end up shared between both objects.
						newValue = CloneObject(sourceValue, true); //cloning
						prop.SetValue(targetObj, newValue, null);
						result = true;
					}
				}
			}
			return result;
			
		}

		/// <summary>
		/// Same as the overload above, but shouldSync receives the source value, the target value
		/// and the property type, and decides whether each differing value is copied.
		/// </summary>
		public static bool SyncElementAttributes<T>(T sourceObj, T targetObj, Func<object, object, Type, bool> shouldSync)
		{
			var type = typeof(T);
			if (type.IsValueType)
				return false;
			if (sourceObj == null || targetObj == null)
				return false;
			bool result = false;
			var props = type.GetProperties();
			foreach (var prop in props)
			{
				if (HasPrimitiveAttribute(prop))
				{
					object sourceValue = null;
					object targetValue = null;
					object newValue = null;
					sourceValue = prop.GetValue(sourceObj, null);
					targetValue = prop.GetValue(targetObj, null);

					if (!AreEqual(sourceValue, targetValue))
					{

						if (shouldSync(sourceValue, targetValue, prop.PropertyType))
						{
							newValue = CloneObject(sourceValue, true); //cloning
							prop.SetValue(targetObj, newValue, null);
							result = true;
						}
					}
				}
			}
			return result;

		}

		/// <summary>
		/// Value types are returned unchanged and null gives default(T). Anything else is copied in
		/// depth through CloneObject.
		/// </summary>
		public static T CloneElement<T>(T configurationObject)
		{
			var type = typeof(T);
			if (type.IsValueType)
				return configurationObject;
			if (configurationObject == null)
				return default(T);
			return (T)CloneObject(configurationObject, false);
		}

		/// <summary>
		/// Creates a new object of the runtime type with its parameterless constructor.
		/// Attribute-marked values are copied as they are. Element-marked values are cloned
		/// recursively. For collection properties, FillDictionary or FillList then copies the
		/// entries into the clone, cloning each item unless CollectionItemByVal is set. A null
		/// child value stays null.
		/// </summary>
		private static object CloneObject(object element, bool primitive)
		{
			if (element == null)
				return null;
			var t = element.GetType();
			if (t.IsValueType || primitive)
				return element;

			try
			{
				var newObj = Activator.CreateInstance(t);
				var props = t.GetProperties();
				object value;
				object newValue;
				ConfigElementAttribute elAttrib = null;
				foreach (var prop in props)
				{

					if (HasPrimitiveAttribute(prop))
					{
						value = prop.GetValue(element, null);
						newValue = CloneObject(value, true);
						prop.SetValue(newObj, newValue, null);
					}
					else if(HasChildAttribute(prop, out elAttrib))
					{
						value = prop.GetValue(element, null);
						newValue = CloneObject(value, false);
						if (elAttrib.IsCollection)
						{
							if (value is IDictionary)
								FillDictionary(value as IDictionary, newValue as IDictionary, elAttrib.CollectionItemByVal);
							else if (value is IList)
								FillList(value as IList, newValue as IList, elAttrib.CollectionItemByVal);
						}
						prop.SetValue(newObj, newValue, null);
					}
				}
				return newObj;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

        private static void FillList(IList source, IList target, bool primitive)
        {
            foreach (var item in source)
            {
                var newItem = CloneObject(item, primitive);
                var i = target.Add(newItem);
            }
        }

		/// <summary>
		/// Keys are reused as they are. Only the values are cloned.
		/// </summary>
		private static void FillDictionary(IDictionary source, IDictionary target, bool primitive)
		{
			
			foreach(var key in source.Keys)
			{
				var newItem = CloneObject(source[key], primitive);
				target.Add(key, newItem);
			}
		}

		/// <summary>
		/// Lists the element's path first, then its descendants' paths in pre-order. A null
		/// Children collection ends that branch.
		/// </summary>
		public static List<string> GetElementTree(ConfigurationElement element)
		{
			List<string> result = new List<string>();
			result.Add(element.Path);
			if (element.Children != null)
			{
				foreach (var el in element.Children.Values)
				{
					result.AddRange(GetElementTree(el));
				}
			}
			return result;
		}

		/// <summary>
		/// Both null gives true and one null gives false. IComparable values are compared with
		/// CompareTo, and others with Equals. An exception counts as unequal: AreEqual(5, 5L) is
		/// false because int.CompareTo throws for a boxed long.
		/// </summary>
		public static bool AreEqual(object x, object y)
		{
			try
			{
				if (x == null && y == null)
					return true;
				if (x == null || y == null)
					return false;
				if (x is IComparable)
					return (x as IComparable).CompareTo(y) == 0;
				return x.Equals(y);
			}
			catch (Exception)
			{
				return false;
			}
		}

	  /// <summary>
	  /// Reads pairs of hex digits in either case, so "0AFF" gives {0x0A, 0xFF}. Null, empty,
	  /// odd-length input or any non-hex digit gives null.
	  /// </summary>
	  public static byte[] HexStringToBytes(string str)
	  {
		if (string.IsNullOrEmpty(str))
		  return null;

		if (str.Length % 2 != 0)
		  return null;

		try
		{
		  byte[] result = new byte[str.Length / 2];
		  for (int i = 0; i < str.Length; i += 2)
		  {
			string hex = str[i].ToString() + str[i + 1].ToString();
			result[i / 2] = Convert.ToByte(hex, 16);
		  }
		  return result;
		}
		catch (Exception)
		{
		  return null;
		}
	  }

	  /// <summary>
	  /// Writes two uppercase hex digits per byte, so {0x0A, 0xFF} gives "0AFF". An empty array
	  /// gives null rather than an empty string.
	  /// </summary>
	  public static string BytesToHexString(byte[] encBytes)
	  {
		if (encBytes == null)
		  return null;

		StringBuilder builder = new StringBuilder();

		foreach (byte t in encBytes)
		{
		  builder.Append(string.Format("{0:X2}", t));
		}
		string result = builder.ToString();
		if (string.IsNullOrEmpty(result))
		  return null;

		return result;
	  }

		/// <summary>
		/// Only dictionaries are changed. The entry under the temporary key is removed and the
		/// instance is re-added under its computed key. If that key is a pseudo key,
		/// AddToCollection refuses it, so the item is left out of the dictionary.
		/// </summary>
		internal static void UpdateCollectionInstance(object collection, object tmpElementKey, object newElementInstance)
		{
			if(collection is IDictionary)
			{
				(collection as IDictionary).Remove(tmpElementKey);
				AddToCollection(collection, newElementInstance);
			}
		}

        /// <summary>
        /// Collects the distinct types reachable from type through element-marked properties,
        /// including each collection's item type, with duplicates removed by assembly-qualified
        /// name.
        /// </summary>
        public static List<Type> ExtractElementTypes(Type type)
        {
            Dictionary<string, Type> dictTypes = new Dictionary<string, Type>();
            ExtractElementTypesInternal(type, dictTypes);
            return new List<Type>(dictTypes.Values);
        }

		private static void ExtractElementTypesInternal(Type t, Dictionary<string, Type> dictTypes)
		{
			if (!dictTypes.ContainsKey(t.AssemblyQualifiedName))
				dictTypes[t.AssemblyQualifiedName] = t;
			var props = t.GetProperties();
			ConfigElementAttribute attrib;
			foreach (var prop in props)
			{
				if (HasChildAttribute(prop, out attrib))
				{
					ExtractElementTypesInternal(prop.PropertyType, dictTypes);
					if (attrib.IsCollection)
					{
						var colType = GetCollectionElementType(prop.PropertyType);
						if (colType != null)
						{
							ExtractElementTypesInternal(colType, dictTypes);
						}
					}
				}
			}
		}


		#endregion

        #region ClientSpecific 

	    /// <summary>
	    /// Walks up ParentElement from elementInfo and returns the first instance that is a T. It
	    /// returns null as soon as it reaches a missing info or an info whose Instance is null.
	    /// </summary>
	    public static T GetElementInstance<T>(ConfigurationElementInfo elementInfo) where T : class
	    {
            if(elementInfo == null || elementInfo.Instance == null)
                return null;
		    if (elementInfo.Instance is T)
			    return elementInfo.Instance as T;
			    
		    return GetElementInstance<T>(elementInfo.ParentElement);
       
	    }

        /// <summary>
        /// The root descriptor is named by ConfigurationRootAttribute.Name, or by the type name
        /// when the attribute is absent. Ids are assigned from 0 in creation order.
        /// </summary>
        public static List<ElementDescriptor> GetConfigurationStructure(Type t)
        {
            Dictionary<string, ElementDescriptor> dictTypes = new Dictionary<string, ElementDescriptor>();
            var crProps = GetConfigurationRootParameters(t);
            int id = 0;
            if (crProps == null)
                CreateElementStructureInternal(t, t.Name, null, null, dictTypes, ref id);
            else
                CreateElementStructureInternal(t, crProps.Name, null, null, dictTypes, ref id);

            
            return new List<ElementDescriptor>(dictTypes.Values);
        }

        /// <summary>
        /// Keeps one descriptor per type FullName. When a type is met again, only the new parent is
        /// added, so its name, path and id come from the first visit. A child's Order is one more
        /// than its parent's, and an empty category is inherited from the parent. Example: root
        /// "App" with collection property Servers of List&lt;Server&gt; gives "App" (id 0), then
        /// "App/Servers" (id 1), then the Server item named "#Servers_item" at
        /// "App/Servers/#Servers_item" (id 2) with IsCollectionItem true.
        /// </summary>
        private static ElementDescriptor CreateElementStructureInternal(Type t, string name, ElementDescriptor parentDescriptor, ConfigElementAttribute dataAttrib, Dictionary<string, ElementDescriptor> dictTypes, ref int nextId)
        {
            ElementDescriptor result;
            if (dictTypes.TryGetValue(t.FullName, out result))
            {
                if (parentDescriptor != null)
                    result.Parents.Add(parentDescriptor);
                return result;
            }

			
            result = new ElementDescriptor(t);
            result.Id = nextId;
            nextId++;
            dictTypes[t.FullName] = result;
            result.Name = name;

            if (dataAttrib != null && parentDescriptor != null)
            {
                result.Parents.Add(parentDescriptor);
                result.Order = parentDescriptor.Order + 1;
                result.Category = dataAttrib.Category;
				if (string.IsNullOrEmpty(result.Category))
                {
                    result.InderitedCategory = true;
                    result.Category = parentDescriptor.Category;
                }
                result.IsCollection = dataAttrib.IsCollection;
                result.IsCollectionItem = parentDescriptor.IsCollection;
                result.Path = string.Format("{0}/{1}", parentDescriptor.Path, result.Name);
                if (dataAttrib.IsCollection)
                {
                    // Collection items get a new default ConfigElementAttribute, so they take the
                    // child-element branch and get a parent, order and path under the collection.
                    result.Child = CreateElementStructureInternal(GetCollectionElementType(t), string.Format("#{0}_item", name), result, new ConfigElementAttribute(), dictTypes, ref nextId);
                }
            }
            else
            {
                result.Path = name;
            }

            var props = t.GetProperties();
            foreach (var prop in props)
            {
                ConfigElementAttribute elAttrib;
                ConfigAttributeAttribute attribAttrib;
                if (HasPrimitiveAttribute(prop, out attribAttrib))
                {
                    var attribDescriptor = new AttributeDescriptor(prop, attribAttrib);
                    // An attribute with no category of its own takes the category of the element
                    // that holds it.
                    if (string.IsNullOrEmpty(attribDescriptor.Category))
                    {
                        attribDescriptor.Category = result.Category;
                        attribDescriptor.InderitedCategory = true;
                    }
                    result.Attributes.Add(attribDescriptor);
                }
                else if (HasChildAttribute(prop, out elAttrib))
                {
                    CreateElementStructureInternal(prop.PropertyType, prop.Name, result, elAttrib, dictTypes, ref nextId);
                }
            }
            return result;
        }
        #endregion
	}
}
