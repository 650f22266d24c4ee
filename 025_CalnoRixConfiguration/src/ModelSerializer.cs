/*
 * Converts between object graphs and trees of ConfigurationElement, and records every node it
 * touches as a ConfigurationElementInfo in a ConfigurationMap, keyed by backslash-joined paths.
 * CreateElementTree walks a type accessor's properties: attribute properties become leaf children,
 * element properties recurse, and collections become container elements whose items are named by
 * GetItemPsuadoKeys. CreateInstance runs the other way: it resolves the stored type name, sets
 * attribute values, and builds nested objects through CreateChildInstance and
 * CreateCollectionInstance. A nested non-by-value object is built by a fresh serializer whose map
 * is merged back only when the build succeeds. The type-accessor and type-name caches are static
 * and shared by all instances, while the map belongs to each serializer and gets ModelRevision
 * from m_Revision at each public entry point.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using CalnoRix.Configuration.Audit;
using CalnoRix.Configuration.Exceptions;

namespace CalnoRix.Configuration
{
  #region ModelSerializer
  public class ModelSerializer
  {
    /// <summary>
    /// Revision passed to IncludeInLDSModel to decide which element properties are written or read;
    /// nested serializers created here inherit it.
    /// </summary>
    private int m_Revision = 0;
    /// <summary>
    /// Collects an info entry for every node processed by this serializer; it is cleared only when
    /// validation in CreateInstance fails, or replaced through the map setter.
    /// </summary>
    private ConfigurationMap m_map = new ConfigurationMap();

    #region CTor
    public ModelSerializer()
    { }

    public ModelSerializer(int revision)
    {
      m_Revision = revision;
    }

    /// <summary>
    /// Shared across all serializers and threads; a type whose accessor cannot be constructed is
    /// cached as null, so later lookups for it return null without retrying.
    /// </summary>
    private static ConcurrentDictionary<Type, ITypeAccessor> s_TypeAccessorsCache = new ConcurrentDictionary<Type, ITypeAccessor>();
    /// <summary>
    /// Caches resolution results by type name, including null results for names that could not be
    /// resolved.
    /// </summary>
    private static ConcurrentDictionary<string, Type> s_TypesCache = new ConcurrentDictionary<string, Type>();
    #endregion

    #region ConfiguarionModel BuildModel(object instance)
    /// <summary>
    /// Setting this lets a caller collect several trees into one map, because every build method
    /// adds to whatever map is current.
    /// </summary>
    public ConfigurationMap map
    {
      get { return m_map; }
      set { m_map = value; }
    }

    public int Revision
    {
      get { return m_Revision; }
    }

    /// <summary>
    /// Stamps this serializer's revision on its own map, then builds into that map.
    /// </summary>
    public ConfigurationElement CreateElementTree(Type type, object instance, CreateElementArguments args)
    {
      map.ModelRevision = m_Revision;
      return CreateElementTree(type, instance, map, args);
    }

    /// <summary>
    /// Creates the element tree.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="instance">The instance.</param>
    /// <returns></returns>
    public ConfigurationElement CreateElementTree(Type type, object instance, ConfigurationMap map, CreateElementArguments args)
    {
      // A null instance produces no element and adds nothing to the map.
      if (instance == null)
      {
        return null;
      }

      ConfigurationElement retVal = new ConfigurationElement(args.Version);
      retVal.Name = args.Name;
      retVal.IsPsuadoKey = args.IsPsuadoKey;
      // The runtime type replaces the declared one, so derived classes write their own properties
      // and TypeName records the concrete type that GetInstanceType needs when loading.
      if (instance != null)
      {
        type = instance.GetType();
      }

      ITypeAccessor accessor = GetTypeAccessor(type);
      retVal.TypeName = type.FullName;

      // The info is built while args.IsSubTreeRoot still holds the caller's value; clearing it
      // afterwards keeps the flag off any later use of the same args object, such as the shared
      // item arguments below.
      ConfigurationElementInfo elInfo = CreateElementInfo(accessor, args, retVal, instance);
      args.IsSubTreeRoot = false;

      // The root info is registered first and its path is copied onto the element, because each
      // child path is derived from the parent info's path.
      map.AddMappingItem(elInfo);
      retVal.Path = elInfo.Path;
      foreach (IPropertyAccessor prop in accessor.Properties)
      {
        ConfigElementAttribute propAttrib = null;
        ConfigurationElement child = new ConfigurationElement(args.Version);
        // Attribute properties become leaf children that carry the raw value as Data; their infos
        // also register restriction members on the parent info.
        if (prop.IsAttribute)
        {
          child.Name = prop.Name;
          child.Data = prop.GetPropertyValue(instance);
          child.SetSerializationType(child.Data, prop.GetPropertyType());
          child.IsAttribute = true;
          retVal.Children.Add(child);
          ConfigurationElementInfo elAttrInfo = ModelSerializer.CreateAttributeInfo(elInfo, child, prop, child.Data);
          map.AddMappingItem(elAttrInfo);
          child.Path = elAttrInfo.Path;
        }
        else if (prop.IsElement)
        {
          // Element properties excluded for this revision, or whose value is null, produce no
          // child at all.
          if (prop.IncludeInLDSModel(m_Revision))
          {
            propAttrib = prop.GetElementInfo();
            //'check if the property is empty  
            object propertyValue = prop.GetPropertyValue(instance);
            if (propertyValue != null)
            {

              ConfigurationElementInfo tmpInfo = null;
              // The child's arguments use elInfo as parent, so its path becomes the parent path
              // plus a backslash plus the property name.
              CreateElementArguments tmpArg = new CreateElementArguments(elInfo, propAttrib, prop.Name, args.Version);
              tmpArg.PsuedoKeyLookup = args.PsuedoKeyLookup;
              Type childType = prop.GetPropertyType();
              ITypeAccessor childAccessor = GetTypeAccessor(childType);
              //'Simple object
              if (!propAttrib.IsCollection)
              {
                // The recursive call already registers the child's info under its path; the info
                // built next uses the accessor of the declared property type and is added for that
                // same path.
                child = CreateElementTree(childType, propertyValue, map, tmpArg);
                child.Name = prop.Name;
                retVal.Children.Add(child);
                tmpInfo = CreateElementInfo(childAccessor, tmpArg, child, propertyValue);
                map.AddMappingItem(tmpInfo);
              }
              else
              {
                // A collection becomes a container element with no Data; each item becomes one of
                // its children.
                child = new ConfigurationElement(args.Version);
                child.IsContainter = true;
                child.Name = prop.Name;
                child.SetSerializationType(propertyValue, childType);
                // Dictionaries contribute only their values and any other enumerable its items; a
                // non-enumerable value gives an empty array.
                object[] objects = GetCollectionValues(propertyValue);
                tmpInfo = CreateElementInfo(childAccessor, tmpArg, child, propertyValue);
                map.AddMappingItem(tmpInfo);
                child.Path = tmpInfo.Path;
                if (objects != null)
                {
                  // The item type comes from the generic parameter of the declared collection type
                  // and is used as the serialization type of by-value items.
                  Type listItemType = childAccessor.GetGenericParamType();
                  // Maps a stable element name to each item so that, when a previous map is
                  // supplied, items keep the names they had before.
                  Dictionary<string, object> itemsToAdd = GetItemPsuadoKeys(tmpInfo, objects, args);
                  CreateElementArguments chldArg = new CreateElementArguments(tmpInfo, args.Version);
                  chldArg.PsuedoKeyLookup = args.PsuedoKeyLookup;
                  chldArg.IsCollectionItem = true;
                  // One arguments object is shared by all items; only its Name is overwritten per
                  // item.
                  chldArg.IsPsuadoKey = true;
                  foreach (KeyValuePair<string, object> kvp in itemsToAdd)
                  {
                    object value = kvp.Value as object;
                    if (value != null)
                    {
                      chldArg.Name = kvp.Key;
                      ConfigurationElement tmpEl = null;
                      ConfigurationElementInfo listItemElInfo = null;
                      // By-value items become leaf elements holding the value itself, and their
                      // info is built here; other items get a full subtree, and the info that
                      // recursion registered is fetched by path.
                      if (propAttrib.CollectionItemByVal)
                      {
                        tmpEl = new ConfigurationElement(args.Version);
                        tmpEl.Name = chldArg.Name;
                        tmpEl.IsAttribute = false;
                        tmpEl.Data = value;
                        tmpEl.SetSerializationType(value, listItemType);
                        listItemElInfo = CreateElementInfo(GetTypeAccessor(listItemType), chldArg, tmpEl, value);
                      }
                      else
                      {
                        tmpEl = CreateElementTree(value.GetType(), value, map, chldArg);
                        listItemElInfo = map.FindElementByPath(tmpEl.Path);
                      }

                      // By-value items are marked as non-elements, since they carry only data and
                      // have no properties of their own.
                      listItemElInfo.IsElement = !propAttrib.CollectionItemByVal;
                      map.AddMappingItem(listItemElInfo);
                      child.Children.Add(tmpEl);
                      tmpEl.Path = listItemElInfo.Path;
                    }
                  }
                }
                retVal.Children.Add(child);
              }
            }
          }
        }
      }

      return retVal;
    }

    #region BuilModel helpers
    /// <summary>
    /// Names each collection item for writing. Without a lookup map, every item gets a new GUID.
    /// With one, the earlier infos under the collection path are indexed by their instance's real
    /// key. An item with a matching key reuses that info's element name. Other items are then
    /// matched by instance equality against the earlier infos not yet claimed, and if nothing
    /// matches they get a new GUID. Example: an earlier element named "a1" held an item keyed "X",
    /// so a new item keyed "X" is named "a1" and its path stays stable.
    /// </summary>
    private static Dictionary<string, object> GetItemPsuadoKeys(ConfigurationElementInfo pElInfo, object[] objects, CreateElementArguments args)
    {
      Dictionary<string, object> retVal = new Dictionary<string, object>();
      if (objects == null)
      {
        return retVal;
      }

      if (args.PsuedoKeyLookup == null)
      {
        foreach (object listItem in objects)
        {
          // Null items also receive keys here; the caller skips them when building children.
          retVal[Guid.NewGuid().ToString()] = listItem;
        }

        return retVal;
      }

      List<ConfigurationElementInfo> diskInfos = args.PsuedoKeyLookup.FindElementInfoByParentPath(pElInfo.Path);
      Dictionary<string, ConfigurationElementInfo> diskKeyEls = new Dictionary<string, ConfigurationElementInfo>();
      foreach (ConfigurationElementInfo info in diskInfos)
      {
        if (info.Instance != null)
        {
          bool isPsuado = false;
          string tmpKey = ModelSerializer.GetCollectionItemName(info.Instance, out isPsuado);
          // Only real keys are indexed; pseudo names are fresh GUIDs and could never match.
          if (!isPsuado && tmpKey != null)
          {
            diskKeyEls[tmpKey] = info;
          }
        }
      }

      HashSet<ConfigurationElementInfo> keysFound = new HashSet<ConfigurationElementInfo>();
      List<object> unmatchedItems = new List<object>();
      foreach (object objItem in objects)
      {
        if (objItem != null)
        {
          bool resolved = false;
          bool isPsuado = false;
          string itemKey = ModelSerializer.GetCollectionItemName(objItem, out isPsuado);
          ConfigurationElementInfo tmpInfo;
          if (!isPsuado && diskKeyEls.TryGetValue(itemKey, out tmpInfo))
          {
            retVal[tmpInfo.Element.Name] = objItem;
            bool added = keysFound.Add(tmpInfo);
            resolved = true;
          }

          if (!resolved)
          {
            unmatchedItems.Add(objItem);
          }
        }
      }

      if (unmatchedItems.Count > 0)
      {
        // Uses the instances' own Equals and GetHashCode, so an unchanged item without a key can
        // still find its earlier element.
        Dictionary<object, ConfigurationElementInfo> diskInstancesEls = new Dictionary<object, ConfigurationElementInfo>();
        foreach (ConfigurationElementInfo info in diskInfos)
        {
          if (!keysFound.Contains(info))
          {
            diskInstancesEls[info.Instance] = info;
          }
        }

        ConfigurationElementInfo tmpInfo2;
        foreach (object objItem in unmatchedItems)
        {
          if (diskInstancesEls.TryGetValue(objItem, out tmpInfo2))
          {
            retVal[tmpInfo2.Element.Name] = objItem;
          }
          else
          {
            retVal[Guid.NewGuid().ToString()] = objItem;
          }
        }
      }

      return retVal;
    }
    #endregion
    #endregion

    #region CreateInstance

    #region public CreateInstance
    /// <summary>
    /// Rebuilds an object from an element, and returns null when the stored type cannot be
    /// resolved, is not assignable to type, or fails validation. On success args.ElementInfo holds
    /// the info registered for the result.
    /// </summary>
    public object CreateInstance(Type type, ConfigurationElement el, CreateElementArguments args)
    {
      map.ModelRevision = m_Revision;
      Type t = GetInstanceType(type, el);
      if (t == null)
      {
        return null;
      }

      ITypeAccessor ta = GetTypeAccessor(t);
      object retVal = ta.CreateInstance();
      if (el.IsContainter)
      {
        // A top-level container has neither parent nor property attribute, so a collection
        // attribute is made up; CreateElementInfo then marks the info as a collection, and
        // CreateCollectionItemInstance can read the attribute.
        if (args.ParentInfo == null && args.PropertyAttribute == null)
        {
          args.PropertyAttribute = new ConfigElementAttribute();
          args.PropertyAttribute.IsCollection =true;
        }
      }

      ConfigurationElementInfo elInfo = CreateElementInfo(ta, args, el, retVal);
      args.ElementInfo = elInfo;
      map.AddMappingItem(elInfo);

      if (!el.IsContainter)
      {
        foreach (ConfigurationElement child in el.Children.Values)
        {
          ConfigurationMap internalMap = new ConfigurationMap();
          // Children with no matching property are ignored, and so are attribute children whose
          // property is not an attribute property.
          IPropertyAccessor prop = ta.GetProperty(child.Name);
          if (prop != null)
          {
            object value = null;
            if (child.IsAttribute)
            {
              if (!prop.IsAttribute)
              {
                continue;
              }

              value = child.Data;
              ConfigurationElementInfo elAttrInfo = CreateAttributeInfo(elInfo, child, prop, value);
              map.AddMappingItem(elAttrInfo);
            }
            else
            {
              // Returns null when the property is not an element, is excluded for this revision,
              // or its nested build failed; the property is then left unset.
              value = CreateChildInstance(elInfo, prop, child);
              if (value == null)
              {
                continue;
              }
            }

            // A setter that throws leaves the property at its default value, and the loop moves on
            // to the next child.
            try
            {
              prop.SetPropertyValue(retVal, value);
              map.AddRange(internalMap);
            }
            catch (Exception)
            {
            }
          }
        }
      }
      else
      {
        CreateCollectionInstance(ta, el, retVal, elInfo);
      }

      // Failed validation clears this serializer's whole map. This is why nested objects are built
      // by separate serializers: a failing child cannot wipe the parent's entries.
      if (!SetInstanceValuesAndValidate(retVal, ta))
      {
        map.Clear();
        retVal = null;
      }

      return retVal;
    }
    #endregion

    #region private CreateCollectionInstance
    /// <summary>
    /// Builds one instance per child element and adds it; null results are skipped inside
    /// AddToCollection.
    /// </summary>
    private void CreateCollectionInstance(ITypeAccessor ta, ConfigurationElement el, object pInstance, ConfigurationElementInfo pElInfo)
    {
      foreach (ConfigurationElement child in el.Children.Values)
      {
        object colItemInst = CreateCollectionItemInstance(ta, pElInfo, child);
        AddToCollection(pInstance, colItemInst);
      }
    }

    /// <summary>
    /// Creates a list items instance by Type and ConfigElement and current list Type accessors.
    /// </summary>
    /// <param name="ta">The type accessor of the list type.</param>
    /// <param name="pElInfo">Configuration element info of the parent element.</param>
    /// <param name="child">The child element that holds the item data.</param>
    /// <returns></returns>
    private object CreateCollectionItemInstance(ITypeAccessor ta, ConfigurationElementInfo pElInfo, ConfigurationElement child)
    {
      // Item arguments use the collection's info as parent, so item paths sit under the collection
      // path. The attribute is read from that info, which CreateInstance fills in for top-level
      // containers.
      CreateElementArguments childArg = new CreateElementArguments(pElInfo, child.Version);
      childArg.IsCollectionItem = true;
      ConfigElementAttribute att = pElInfo.PropertyAttribute as ConfigElementAttribute;
      Type lItemType = ta.GetGenericParamType();
      if (att.CollectionItemByVal)
      {
        object childVal = child.Data;
        ConfigurationElementInfo chldElInfo = ModelSerializer.CreateElementInfo(GetTypeAccessor(lItemType), childArg, child, childVal);
        chldElInfo.IsElement = false;
        map.AddMappingItem(chldElInfo);
        return childVal;
      }

      // A separate serializer is used so that a failing item clears only its own map; its entries
      // are merged here only on success.
      ModelSerializer binder = new ModelSerializer(m_Revision);
      object colItemInst = binder.CreateInstance(lItemType, child, childArg);
      if (colItemInst == null)
      {
        LogNullColItemAudit(pElInfo, child);
      }
      else
      {
        map.AddRange(binder.map);
      }
      return colItemInst;
    }

    /// <summary>
    /// Writes a "PartialObject" audit entry for an element that could not be rebuilt and removes
    /// the parent info's references to the element's path; it is also used for failed
    /// non-collection children.
    /// </summary>
    private static void LogNullColItemAudit(ConfigurationElementInfo pElInfo, ConfigurationElement child)
    {
      ConfigurationLogEntry entry = ConfigurationAuditFactory.Current.CreateEntry("PartialObject", child);
      ConfigurationAuditFactory.Current.FlushAudit(entry);
      pElInfo.RemoveMappingReferences(child.Path);
    }

    #endregion

    #region public CreateChildInstance
    /// <summary>
    /// Creates the child instance based on the type of the oProp if the oProp is a collection the Child element is a collection container.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="oProp">The property accessor.</param>
    /// <param name="child">The child.</param>
    /// <returns>The Childs instance that the oProp points to</returns>
    public object CreateChildInstance(ConfigurationElementInfo parent, IPropertyAccessor oProp, ConfigurationElement child)
    {
      // For a plain child, it delegates to a fresh serializer. For a container, it creates the
      // collection, fills it in this serializer, and registers the collection info after its
      // items. If the container build throws, the method returns an empty string instead of null,
      // so CreateInstance does not skip the property and tries to assign that value.
      ConfigElementAttribute att = null;
      object retVal = null;

      if (oProp.IsElement && oProp.IncludeInLDSModel(m_Revision))
      {
        att = oProp.GetElementInfo();
        Type propType = oProp.GetPropertyType();
        if (!child.IsContainter)
        {
          ModelSerializer binder = new ModelSerializer(m_Revision);
          retVal = binder.CreateInstance(propType, child, new CreateElementArguments(parent, att, child.Version));
          if (retVal == null)
          {
            LogNullColItemAudit(parent, child);
          }
          else
          {
            map.AddRange(binder.map);
          }
        }
        else
        {
          try
          {
            ITypeAccessor ta = GetTypeAccessor(propType);
            if (ta != null)
            {
              retVal = ta.CreateInstance();
              CreateElementArguments args = new CreateElementArguments(parent, att, child.Version);
              ConfigurationElementInfo elInfo = CreateElementInfo(ta, args, child, retVal);
              CreateCollectionInstance(ta, child, retVal, elInfo);
              map.AddMappingItem(elInfo);
            }
          }
          catch
          {
            return String.Empty;
          }
        }
      }

      return retVal;
    }
    #endregion

    #region SetInstanceValuesAndValidate helper
    /// <summary>
    /// Returns false when OnAfterInstanceCreated throws InvalidConfigurationElementException, or
    /// when not-null restricted properties are missing and the object is not an
    /// IConfigurationElement or declines through AcceptMissingAttributes. Any other exception from
    /// the hook is ignored.
    /// </summary>
    private bool SetInstanceValuesAndValidate(object retVal, ITypeAccessor ta)
    {
      if (retVal != null)
      {
        if (retVal is IConfigurationElement)
        {
          try
          {
            ((IConfigurationElement)retVal).OnAfterInstanceCreated();
          }
          catch (InvalidConfigurationElementException)
          {
            return false;
          }
          catch (Exception)
          {
          }
        }

        if (ta.HasNotNullRestrictions)
        {
          if (ta.HasMissingProperties(retVal))
          {
            if (retVal is IConfigurationElement)
            {
              if (!((IConfigurationElement)retVal).AcceptMissingAttributes())
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
        }
      }

      return true;
    }

    #endregion

    #region HELPERS
    /// <summary>
    /// Creates the element info object for an object instance.
    /// </summary>
    /// <param name="ta">The Type accessor.</param>
    /// <param name="args">Element property info holder.</param>
    /// <param name="el">The Configeration element.</param>
    /// <param name="instance">The object instance.</param>
    /// <returns></returns>
    private static ConfigurationElementInfo CreateElementInfo(ITypeAccessor ta, CreateElementArguments args, ConfigurationElement el, object instance)
    {
      // Builds the info from the arguments. Path, category, audit settings and the collection-item
      // flag come from the parent info, and a non-empty category or non-null audit settings on the
      // property attribute override them. Without a parent, the path is just args.Name. Example:
      // parent path "Root" and element "Servers" give "Root\Servers".
      ConfigurationElementInfo pInfo = args.ParentInfo;
      ConfigElementAttribute att = args.PropertyAttribute;
      ConfigurationElementInfo elInfo = new ConfigurationElementInfo();
      elInfo.ParentElement = pInfo;
      elInfo.IsPsuadoKey = args.IsPsuadoKey;
      elInfo.PropertyAttribute = att;
      elInfo.IsSubTreeRoot = args.IsSubTreeRoot;
      string category = "";
      AuditSettings auditConifg = new AuditSettings();

      if (pInfo != null)
      {
        elInfo.Path = CombinePath(pInfo.Path, el.Name);
        category = pInfo.Category;
        if (pInfo.AuditSettings != null)
        {
          auditConifg = pInfo.AuditSettings;
        }

        // An info counts as a collection item exactly when its parent info is a collection.
        elInfo.IsCollectionItem = pInfo.IsCollection;
      }
      else
      {
        elInfo.IsCollectionItem = args.IsCollectionItem;
        elInfo.Path = args.Name;
      }

      if (att != null)
      {
        if (!String.IsNullOrEmpty(att.Category))
        {
          category = att.Category;
        }

        if (att.AuditSettings != null)
        {
          auditConifg = att.AuditSettings;
        }

        elInfo.IsCollection = att.IsCollection;
      }

      elInfo.Category = category;
      elInfo.Element = el;
      elInfo.Instance = instance;
      elInfo.AuditSettings = auditConifg;
      // The settings object may be the parent's or the attribute's own instance, so a default
      // AuditName written here lands on that shared object.
      if (String.IsNullOrEmpty(elInfo.AuditSettings.AuditName))
      {
        elInfo.AuditSettings.AuditName = elInfo.Element.Name;
      }

      // Defaults to true; callers reset it to false for by-value collection items.
      elInfo.IsElement = true;

      foreach (UniqueRestrictionAttribute restriction in ta.GetUniqueRestrictions())
      {
        elInfo.AddRestriction(restriction);
      }

      return elInfo;
    }

    /// <summary>
    /// Combines a parent path with a child name, dropping a leading backslash of the parent path.
    /// </summary>
    /// <param name="parentPath">The parent path.</param>
    /// <param name="name">The child name.</param>
    /// <returns></returns>
    private static string CombinePath(string parentPath, string name)
    {
      // Strips at most one leading backslash from the parent path: both "\A" and "A" combined with
      // "b" give "A\b".
      StringBuilder sb = new StringBuilder(parentPath);
      if (sb[0] == '\\')
      {
        sb.Remove(0, 1);
      }

      sb.Append('\\').Append(name);
      return sb.ToString();
    }
    #endregion

    #region Static_Helpers

    /// <summary>
    /// Creates the Elemnt info for an attribute value.
    /// </summary>
    /// <param name="element">The attribute Element storage object.</param>
    /// <param name="value">The value of the attribute.</param>
    /// <returns></returns>
    public static ConfigurationElementInfo CreateAttributeInfo(ConfigurationElementInfo parent, ConfigurationElement element, IPropertyAccessor propInfo, object value)
    {
      // Applies the same inheritance as CreateElementInfo for category and audit settings, with
      // the attribute's ConfigAttributeAttribute as the override. When propInfo is given,
      // restriction member names are stored on both the info and the element, and the parent info
      // registers the attribute as a restriction member.
      string category = "";
      ConfigurationElementInfo attrInfo = new ConfigurationElementInfo();
      attrInfo.Path = CombinePath(parent.Path, element.Name);
      category = parent.Category;
      attrInfo.Element = element;
      attrInfo.Instance = value;
      attrInfo.ParentElement = parent;
      attrInfo.IsAttribute = true;
      AuditSettings auditConifg = parent.AuditSettings ?? new AuditSettings();
      if (propInfo != null)
      {
        ConfigAttributeAttribute propAttr = propInfo.GetAttributeInfo();
        if (propAttr != null)
        {
          if (!String.IsNullOrEmpty(propAttr.Category))
          {
            category = propAttr.Category;
          }

          if (propAttr.AuditSettings != null)
          {
            auditConifg = propAttr.AuditSettings;
          }

          // Marks attributes whose value serves as the key of their owning collection item.
          attrInfo.IsCollectionKeyAttribute = propAttr.IsCollectionKey;
        }

        string[] restrictions = propInfo.GetRestrictionMembersNames();
        attrInfo.SetAttrRestrictions(restrictions);
        attrInfo.Element.Restrictions = restrictions;
        parent.AddRestrictionMember(attrInfo);
      }

      attrInfo.Category = category;
      attrInfo.AuditSettings = auditConifg;
      if (String.IsNullOrEmpty(attrInfo.AuditSettings.AuditName))
      {
        attrInfo.AuditSettings.AuditName = attrInfo.Element.Name;
      }
      return attrInfo;
    }

    /// <summary>
    /// Gets the type accessor of an instance.
    /// </summary>
    /// <param name="t">The type.</param>
    /// <returns>TypeAccessor of Type of <paramref name="t"/></returns>
    public static ITypeAccessor GetTypeAccessor(Type t)
    {
      // Builds a TypeAccessor<T> for the type through reflection. If construction throws, null is
      // returned and cached for that type.
      return s_TypeAccessorsCache.GetOrAdd(t,
        (type) =>
        {
          try
          {
            ITypeAccessor accessor = (ITypeAccessor)Activator.CreateInstance(typeof(TypeAccessor<>).MakeGenericType(new Type[] { t }));
            return accessor;
          }
          catch (Exception)
          {
            return null;
          }
        });
    }

    #region Type Helpers
    /// <summary>
    /// Extract the <see cref="System.Type"/> object of the stored type in the supplyed <paramref name="el"/> configuration element. <br/> 
    /// compares if the <see cref="System.Type"/> object of the stored type indeed derived from <paramref name="compare"/> parameter
    /// </summary>
    /// <param name="compare"></param>
    /// <param name="el"></param>
    /// <returns></returns>
    private static Type GetInstanceType(Type compare, ConfigurationElement el)
    {
      // Returns the type stored in the element only when it resolves and is assignable to compare.
      // Example: compare IList with a stored List<string> succeeds, while a stored string fails.
      Type t = null;
      if (el != null)
      {
        if ((t = GetTypeFromName(el.TypeName)) != null)
        {
          if (compare.IsAssignableFrom(t))
          {
            return t;
          }
        }
      }

      return null;
    }
    
    /// <summary>
    /// Extract <see cref="System.Type"/> object from <paramref name="sName"/> parameter string.
    /// </summary>
    /// <param name="sName">The type name to extract.</param>
    /// <returns></returns>
    public static Type GetTypeFromName(string sName)
    {
      // Type.GetType is tried first and then the loaded assemblies. Because the result is cached
      // even when null, a name that failed once stays unresolved after its assembly loads later.
      return s_TypesCache.GetOrAdd(sName, (typeString) =>
      {
        if (String.IsNullOrEmpty(typeString))
        {
          return null;
        }

        try
        {
          Type t = Type.GetType(typeString);
          if (t == null)
          {
            t = GetTypeFromLoadedAssemblies(typeString);
          }

          return t;
        }
        catch (Exception)
        {
          return null;
        }
      });         
    }

    /// <summary>
    /// Returns the first match in the order GetAssemblies reports.
    /// </summary>
    private static Type GetTypeFromLoadedAssemblies(string typeString)
    {
      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        Type t = assembly.GetType(typeString);
        if (t != null)
        {
          return t;
        }
      }

      return null;
    }
    #endregion

    #region Collection helpers
    /// <summary>
    /// Gets the collection values.
    /// </summary>
    /// <param name="colInstance">The col instance.</param>
    /// <returns></returns>
    private static object[] GetCollectionValues(object colInstance)
    {
      // Copies the items so that callers can index them and go over them more than once.
      List<object> retList = new List<object>();
      if (colInstance != null)
      {
        IEnumerable enumerable = null;
        if (colInstance is IDictionary)
        {
          enumerable = ((IDictionary)colInstance).Values;
        }
        else
        {
          enumerable = colInstance as IEnumerable;
        }

        if (enumerable != null)
        {
          foreach (object val in enumerable)
          {
            retList.Add(val);
          }
        }
      }

      return retList.ToArray();
    }

    /// <summary>
    /// Adds an item to a generic collection instance either IDictionary or IList
    /// </summary>
    /// <param name="colInstance">The col instance.</param>
    /// <param name="item">The item.</param>
    public static void AddToCollection(object colInstance, object item)
    {
      // Dictionaries are keyed by the item's name: items without a real key are dropped, and when
      // a key is already present the existing entry is kept. Lists simply append, and any other
      // collection type is left unchanged.
      if (item == null)
      {
        return;
      }

      if (colInstance is IDictionary)
      {
        bool isPsuado = false;
        string val = GetCollectionItemName(item, out isPsuado);
        if (isPsuado)
        {
          return;
        }

        IDictionary col = (colInstance as IDictionary);
        if (!col.Contains(val))
        {
          col.Add(val, item);
        }
      }
      else if (colInstance is IList)
      {
        (colInstance as IList).Add(item);
      }
    }

    /// <summary>
    /// Removes the item from a list or dictionary.
    /// </summary>
    /// <param name="colInstance">The col instance.</param>
    /// <param name="item">The item.</param>
    public static void RemoveFromCollection(object colInstance, object item)
    {
      // Dictionaries remove by the item's key, whatever value is stored under it; lists remove
      // using the item's Equals.
      if (colInstance is IDictionary)
      {
        bool isPsuado = false;
        string val = GetCollectionItemName(item, out isPsuado);
        if (isPsuado)
        {
          return;
        }

        IDictionary col = (colInstance as IDictionary);
        if (col.Contains(val))
        {
          col.Remove(val);
        }
      }
      else if (colInstance is IList)
      {
        (colInstance as IList).Remove(item);
      }
    }

    /// <summary>
    /// Determines whether a generic collection instance contains a specified item.
    /// </summary>
    /// <param name="colInstance">The collection instance to search in.</param>
    /// <param name="item">The item to search for.</param>
    /// <returns>True if the given item found , False otherwise.</returns>
    public static bool IsCollectionContainsItem(object colInstance, object item)
    {
      // For dictionaries only the key is checked, not the stored value; for lists the comparison
      // is by reference.
      if (colInstance is IDictionary)
      {
        bool isPsuado = false;
        string val = GetCollectionItemName(item, out isPsuado);
        if (isPsuado)
        {
          return false;
        }

        IDictionary col = (colInstance as IDictionary);
        return (col.Contains(val));
      }

      if (colInstance is IList)
      {
        foreach (object obj in (colInstance as IList))
        {
          if (obj == item)
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Gets the collection item i.e the key if possible.
    /// </summary>
    /// <param name="listItem">The list item.</param>
    /// <returns>The key property of the List item type, Guid if one could not be found</returns>
    public static string GetCollectionItemName(object listItem, out bool isPsuado)
    {
      // Takes the key in this order: IKeyedItem.GetKey, then the accessor's key property converted
      // to a string (a null value gives an empty string), and otherwise a new GUID flagged as
      // pseudo. A pseudo name differs on every call, which is why the collection helpers refuse to
      // use it as a dictionary key.
      isPsuado = false;
      if (listItem is IKeyedItem)
      {
        return ((IKeyedItem)listItem).GetKey();
      }

      ITypeAccessor ta = GetTypeAccessor(listItem.GetType());
      if (ta != null && ta.HasKeyProperty)
      {
        return (Convert.ToString(ta.GetKeyProperty().GetPropertyValue(listItem)));
      }

      isPsuado = true;
      return Guid.NewGuid().ToString();
    }
    #endregion
    #endregion
    #endregion
  }
  #endregion
}
