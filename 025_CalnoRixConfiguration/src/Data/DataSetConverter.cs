/*
 * Turns a tree of configuration elements into a DataSet with one table per element type. The
 * source is either an in-memory configuration object or instance elements read from a directory
 * service. A first recursive walk records each lowercased type name and its column set in a static
 * cache. Tables with string columns are built from that cache, and a second walk adds one row per
 * element. The filtered overloads walk the same tree but create columns and rows only for
 * requested types. The shown code never clears the static cache, so column sets from earlier calls
 * carry into later ones.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections.Specialized;

using log4net;
using CalnoRix.Configuration.Services.LDS;
using System.Threading;
using System.DirectoryServices;

namespace CalnoRix.Configuration.Data
{
    public class DataSetConverter
    {
        private static readonly ILog _logger
                = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Configuration Object to DataSet

        /// <summary>
        /// Maps a lowercased type name to its columns. Each column key is lowercased, and its value
        /// is the name the column was first seen with, or a label such as "ID" for the "%" columns.
        /// </summary>
        private class TypeDefinitionDictionary :
            Dictionary<string, StringDictionary> { }

        /// <summary>
        /// Static and shared by every call in the process. It is filled by CollectTypeDefinitions
        /// and read when tables are built, so tables can include types collected in earlier calls.
        /// </summary>
        private static TypeDefinitionDictionary _typeDefinition = new TypeDefinitionDictionary();

        /// <summary>
        /// Works in three ordered steps: collect type definitions, create every table with its
        /// columns, then add rows. Rows can only be filled after all columns exist, because a
        /// column missing when a value is written throws.
        /// </summary>
        public static DataSet ToDataSet(ConfigurationBaseObject obj)
        {
            DataSet ds = new DataSet();
            
            ConfigurationElement rootElement = obj.RootElement;

            CollectTypeDefinitions(rootElement);

            foreach (KeyValuePair<string,StringDictionary> typeDef in _typeDefinition)
            {
                DataTable table = ds.Tables.Add(typeDef.Key);

                foreach (string columnName in typeDef.Value.Keys)
                {
                    DataColumn column = table.Columns.Add(columnName, typeof(string));
                }

                // Nothing has been added to the table yet, so AcceptChanges commits only the
                // schema.
                table.AcceptChanges();
            }
            
            ds.AcceptChanges();

            // The root has no parent, so its "%parentpath" stays DBNull.
            AddAsTableRow(rootElement, null, ds);
            
            return ds;
        }

        /// <summary>
        /// Same as the unfiltered overload, except only types named in includeOnlyTypes get rows.
        /// includeOnlyTypes is changed in place: each key also gets a lowercased copy.
        /// </summary>
        public static DataSet ToDataSet(ConfigurationBaseObject obj, Dictionary<string, string> includeOnlyTypes)
        {
            DataSet ds = new DataSet();

            // The keys are copied first because adding entries to a Dictionary while enumerating
            // its Keys would throw.
            List<string> lstTypes = new List<string>();
            lstTypes.AddRange(includeOnlyTypes.Keys);
            foreach (string type in lstTypes)
            {
                // Makes lookups with the lowercased type name succeed. Example: {"Server": x}
                // becomes {"Server": "Server", "server": "Server"}, so the original key's value is
                // replaced by its own name.
                includeOnlyTypes[type.ToLower()] = type;
            }

            ConfigurationElement rootElement = obj.RootElement;

            CollectTypeDefinitions(rootElement, includeOnlyTypes);

            foreach (KeyValuePair<string, StringDictionary> typeDef in _typeDefinition)
            {
                DataTable table = ds.Tables.Add(typeDef.Key);

                foreach (string columnName in typeDef.Value.Keys)
                {
                    DataColumn column = table.Columns.Add(columnName, typeof(string));
                }

                table.AcceptChanges();
            }

            ds.AcceptChanges();

            // Tables may exist for types collected by earlier calls, but rows are added only for
            // types present in includeOnlyTypes.
            AddAsTableRow(rootElement, null, ds, includeOnlyTypes);

            return ds;
        }

        /// <summary>
        /// Adds a row for element, then recurses into every child that is not an attribute. Each
        /// element's type table must already exist with its columns, as prepared by
        /// CollectTypeDefinitions over the same tree.
        /// </summary>
        private static void AddAsTableRow(ConfigurationElement element, ConfigurationElement parent, DataSet ds)
        {
            if (element == null)
            {
                return;
            }

            string typeName = Convert.ToString(element.TypeName).ToLower();

            if (string.IsNullOrEmpty(typeName))
            {
                return;
            }            

            DataTable table = ds.Tables[typeName];

            DataRow row = table.NewRow();

            // The row is added to the table before its fields are set. It stays in the table even
            // if a later assignment throws.
            table.Rows.Add(row);

            row["%id"] = element.Name;
            row["%path"] = element.Path;
            if (parent != null)
            {
                row["%parentpath"] = parent.Path;
            }

            // Writing "%count" relies on the type's column set having that column.
            // CollectTypeDefinitions adds it only when the first element seen of this type was a
            // container.
            if (element.IsContainter)
            {
                int childrenCount = 0;
                if (element.Children != null)
                {
                    childrenCount = element.Children.Items.Count;
                }
                row["%count"] = childrenCount.ToString();
            }

            if (element.Children != null)
            {
                foreach (KeyValuePair<string, ConfigurationElement> pair in element.Children.Items)
                {
                    string lowerCaseKey = pair.Key.ToLower();

                    ConfigurationElement child = pair.Value;
                    
                    // A container's children become rows of their own rather than columns. A
                    // non-container gets one column per child key, holding that child's Data as a
                    // string, whether or not the child is an attribute.
                    if (!element.IsContainter)
                    {
                        row[lowerCaseKey] = Convert.ToString(child.Data);
                    }                    

                    // Attribute children are already stored as column values, so only
                    // non-attribute children are walked further.
                    if (!child.IsAttribute)
                    {
                        AddAsTableRow(child, element, ds);
                    }
                }
            }
        }

        /// <summary>
        /// Filtered version of the row walk. It recurses through every element so that included
        /// types nested under excluded ones still get rows. When this element's type is excluded,
        /// row stays null and its child values are skipped.
        /// </summary>
        private static void AddAsTableRow(ConfigurationElement element, ConfigurationElement parent, DataSet ds, Dictionary<string, string> includeOnlyTypes)
        {
            if (element == null)
            {
                return;
            }

            string typeName = Convert.ToString(element.TypeName).ToLower();

            if (string.IsNullOrEmpty(typeName))
            {
                return;
            }

            DataRow row = null;

            // Matches because typeName is lowercased and ToDataSet added lowercased keys to
            // includeOnlyTypes.
            if (includeOnlyTypes.ContainsKey(typeName))
            {
                // Guards against an included type that never reached the type cache, so no table
                // was created for it.
                if (ds.Tables.Contains(typeName))
                {
                    DataTable table = ds.Tables[typeName];

                    row = table.NewRow();

                    table.Rows.Add(row);

                    row["%id"] = element.Name;
                    row["%path"] = element.Path;
                    if (parent != null)
                    {
                        row["%parentpath"] = parent.Path;
                    }

                    if (element.IsContainter)
                    {
                        int childrenCount = 0;
                        if (element.Children != null)
                        {
                            childrenCount = element.Children.Items.Count;
                        }
                        row["%count"] = childrenCount.ToString();
                    }
                }
            }

            if (element.Children != null)
            {
                foreach (KeyValuePair<string, ConfigurationElement> pair in element.Children.Items)
                {
                    string lowerCaseKey = pair.Key.ToLower();

                    ConfigurationElement child = pair.Value;

                    // Child values are written only when this element produced a row.
                    if (row != null)
                    {
                        if (!element.IsContainter)
                        {
                            row[lowerCaseKey] = Convert.ToString(child.Data);
                        }
                    }                    

                    if (!child.IsAttribute)
                    {
                        AddAsTableRow(child, element, ds, includeOnlyTypes);
                    }
                }
            }
        }

        /// <summary>
        /// Recursively records, for each lowercased type name, the union of column names seen
        /// across all its elements. A type's "%" columns are fixed by the first element of that
        /// type reached.
        /// </summary>
        private static void CollectTypeDefinitions(ConfigurationElement element)
        {
            if (element == null)
            {
                return;
            }

            string typeName = Convert.ToString(element.TypeName).ToLower();

            if (string.IsNullOrEmpty(typeName))
            {
                return;
            }            

            // Collect type and colums names.
            //

            StringDictionary columns;
            // Only the first element of a type creates its entry. Later elements of the same type
            // add only new child keys below.
            if (!_typeDefinition.TryGetValue(typeName, out columns))
            {                
                columns = new StringDictionary();
                columns.Add("%id", "ID");
                columns.Add("%path", "Path");
                columns.Add("%parentpath", "Parent");
                // The "%count" column depends on whether this first element is a container. A
                // non-container seen first means the type never gets "%count".
                if (element.IsContainter)
                {
                    columns.Add("%count", "Count");
                }
                _typeDefinition[typeName] = columns;
            }

            if (element.Children != null)
            {
                foreach (KeyValuePair<string, ConfigurationElement> pair in element.Children.Items)
                {
                    string lowerCaseKey = pair.Key.ToLower();

                    ConfigurationElement child = pair.Value;
                    
                    // Containers add no columns for their children. Child keys are lowercased both
                    // by ToLower and by StringDictionary itself, and the first-seen spelling is
                    // kept as the value.
                    if (!element.IsContainter)
                    {
                        if (!columns.ContainsKey(lowerCaseKey))
                        {
                            columns[lowerCaseKey] = pair.Key;
                        }
                    }
                                        

                    // Non-attribute children are walked even below a non-container, so their own
                    // types are recorded as well.
                    if (!child.IsAttribute)
                    {
                        CollectTypeDefinitions(child);
                    }
                }
            }            
        }

        /// <summary>
        /// Filtered version of type collection. A null includeOnlyTypes includes every type. The
        /// walk continues through excluded elements so included descendants are still found.
        /// </summary>
        private static void CollectTypeDefinitions(ConfigurationElement element, Dictionary<string,string> includeOnlyTypes)
        {
            if (element == null)
            {
                return;
            }

            string typeName = Convert.ToString(element.TypeName).ToLower();

            if (string.IsNullOrEmpty(typeName))
            {
                return;
            }

            // columns stays null when the element is excluded. Every later use of columns is
            // guarded by this same flag.
            bool includeElementInResult = includeOnlyTypes == null || includeOnlyTypes.ContainsKey(typeName);

            // Collect type and colums names.
            //

            StringDictionary columns = null;
            if (includeElementInResult)
            {                
                if (!_typeDefinition.TryGetValue(typeName, out columns))
                {
                    columns = new StringDictionary();
                    columns.Add("%id", "ID");
                    columns.Add("%path", "Path");
                    columns.Add("%parentpath", "Parent");
                    if (element.IsContainter)
                    {
                        columns.Add("%count", "Count");
                    }
                    _typeDefinition[typeName] = columns;
                }
            }
            
            if (element.Children != null)
            {
                foreach (KeyValuePair<string, ConfigurationElement> pair in element.Children.Items)
                {
                    string lowerCaseKey = pair.Key.ToLower();

                    ConfigurationElement child = pair.Value;
                    
                    if (includeElementInResult)
                    {
                        if (!element.IsContainter)
                        {
                            if (!columns.ContainsKey(lowerCaseKey))
                            {
                                columns[lowerCaseKey] = pair.Key;
                            }
                        }
                    }

                    if (!child.IsAttribute)
                    {
                        CollectTypeDefinitions(child, includeOnlyTypes);
                    }
                }
            }            
        }

        #endregion

        #region Load All Configuration Objects from Directory and return as dataset objects.

        /// <summary>
        /// Reads instances of the requested types from a directory service instance and returns one
        /// table per type, with one row per instance. If the product element is missing or an abort
        /// is seen before the tables are filled, the DataSet is returned empty or partly filled. An
        /// abort during the directory query raises OperationCanceledException out of this method
        /// instead.
        /// </summary>
        public static DataSet GetAllObjects(List<string> types, string serverName, int port, string ldsInstanceName, string productName, ManualResetEvent abortEvent)
        {
            DataSet ds = new DataSet();

            // Retrieve elements
            CalnoRix.Configuration.Services.ConfigurationLDSServiceProvider provider 
                = new CalnoRix.Configuration.Services.ConfigurationLDSServiceProvider(serverName);
            provider.Port = port;
            provider.LDSInstanceName = ldsInstanceName;

            ConfigurationVersionDescriptor cvd = new ConfigurationVersionDescriptor();
            cvd.ProductKey = productName;

            CalnoRix.Configuration.Services.LDS.LDSProductElement productElement = provider.GetProductElement(cvd);
            if (productElement == null)
            {
                return ds;
            }

            // Besides returning the elements keyed by directory objectGUID, this call fills the
            // type cache that the table setup below reads.
            Dictionary<Guid, ConfigurationElement> lst = GetElementsListFromDirectory(types, productElement, abortEvent);

            _logger.Info("Setting up tables");
            if (IsAborted(abortEvent))
            {
                return ds;
            }

            foreach (string type in types)
            {
                // The Dictionary indexer throws if no element of this type was collected in this
                // call or an earlier one, so each requested type needs at least one known element.
                StringDictionary columns = _typeDefinition[type.ToLower()];

                // The table is named with the caller's spelling. The lowercased lookup when
                // filling relies on DataTableCollection matching names case-insensitively when
                // there is no exact match.
                DataTable table = ds.Tables.Add(type);

                foreach (string columnName in columns.Keys)
                {
                    // The "%" bookkeeping columns are dropped here, and the three lds columns
                    // added below take their place.
                    if (!columnName.StartsWith("%"))
                    {
                        DataColumn column = table.Columns.Add(columnName, typeof(string));
                    }
                }

                DataColumn guidCol = table.Columns.Add("ldsObjectGuid", typeof(string));                
                table.Columns.Add("ldsPath", typeof(string));
                table.Columns.Add("ldsParentPath", typeof(string));
                
                table.AcceptChanges();
            }

            ds.AcceptChanges();

            _logger.Info("Filling tables");
            foreach (KeyValuePair<Guid, ConfigurationElement> pair in lst)
            {
                if (IsAborted(abortEvent))
                {
                    return ds;
                }

                ConfigurationElement element = pair.Value;

                // Rows land in the table for each element's own type, so every result's type must
                // be one of the requested types for a table to exist.
                DataTable table = ds.Tables[element.TypeName.ToLower()];

                DataRow row = table.NewRow();

                table.Rows.Add(row);

                row["ldsObjectGuid"] = pair.Key.ToString();
                row["ldsPath"] = pair.Value.Path.ToLower();
                // Paths are stored lowercased, so parent-child matching between ldsParentPath and
                // ldsPath doesn't depend on the directory's casing.
                row["ldsParentPath"] = ConfigurationPath.GetParentPath(pair.Value.Path).ToLower();

                if (element.Children != null)
                {
                    foreach (KeyValuePair<string, ConfigurationElement> pair2 in element.Children.Items)
                    {
                        string lowerCaseKey = pair2.Key.ToLower();                        

                        ConfigurationElement child = pair2.Value;

                        // Attributes store their value. Non-attribute children store their
                        // lowercased path instead, acting as a reference to another row.
                        if (child.IsAttribute)
                        {
                            row[lowerCaseKey] = Convert.ToString(child.Data);
                        }
                        else
                        {
                            row[lowerCaseKey] = Convert.ToString(child.Path.ToLower());
                        }
                    }
                }                
            }

            _logger.Info("Operation complete");

            return ds;
        }

        /// <summary>
        /// Runs one subtree search under the product entry for configuration elements of the
        /// requested types. It turns each result under a GUID-named instance into an element with
        /// loaded children and parsed protected data, then records its column set. Results under
        /// "dismissedInstances" or whose instance id is not a GUID are skipped.
        /// </summary>
        private static Dictionary<Guid, ConfigurationElement> GetElementsListFromDirectory(List<string> types, LDSProductElement productElement, ManualResetEvent abortEvent)
        {
            _logger.Info("Querying requested elements..");

            Dictionary<Guid, ConfigurationElement> lst = new Dictionary<Guid, ConfigurationElement>();

            // One encryption renderer per instance id for this call, so results from the same
            // instance share one instead of each building its own.
            Dictionary<string, CalnoRix.Configuration.Security.InstanceEncryptionDataRederer> cache = new Dictionary<string, Security.InstanceEncryptionDataRederer>();

            // Search only required element types.
            //
            string filter = string.Format("(&(objectClass={0}){1})", "sx-Configuration-Element", GetTypesFilter(types));

            DirectoryEntry rootEntry = productElement.GetDirectoryEntry();
            string rootProductDn = productElement.DistinguishedName;

            string rootPath = ConfigurationPath.DistinguishedNameToPath(rootProductDn);
            
            List<string> lstAttributesToLoad = new List<string>();
            
            lstAttributesToLoad.AddRange(LDSConfigElement.GetElementRequiredAttributes());
            lstAttributesToLoad.Add("objectGUID");
            
            using (System.DirectoryServices.DirectorySearcher s = new System.DirectoryServices.DirectorySearcher(rootEntry, filter, lstAttributesToLoad.ToArray(), System.DirectoryServices.SearchScope.Subtree))
            {
                // Setting a page size makes the searcher fetch results in pages, so result sets
                // larger than a single server reply are still returned in full.
                s.PageSize = 1000;

                _logger.Info("Performing query");
                System.DirectoryServices.SearchResultCollection items = s.FindAll();

                // With zero results the loop below never runs, so the progress division never
                // divides by zero.
                int totalCount = items.Count;

                _logger.InfoFormat("Query results - {0}", totalCount);

                int resultsLoaded = 0;
                int percentLoaded = 0;
                foreach (System.DirectoryServices.SearchResult item in items)
                {
                    if (IsAborted(abortEvent))
                    {
                        throw new OperationCanceledException();
                    }

                    resultsLoaded++;

                    // Logs at most one 5 percent step per result. With 40 results, each is 2.5
                    // percent, and 5 is logged at result 2. With 10 results, each is 10 percent,
                    // but the log only reaches 50 by the last one.
                    if ((100.0 * resultsLoaded) / totalCount >= percentLoaded + 5)
                    {
                        percentLoaded += 5;
                        _logger.InfoFormat("Progress {0}", percentLoaded);
                    }

                    string dn = ConfigurationPath.DistinguishedNameToPath(Convert.ToString(item.Properties["DistinguishedName"][0]));

                    string instanceId = ConfigurationPath.GetInstanceId(rootPath, dn);

                    // The comparison ignores case.
                    if (string.Compare("dismissedInstances", instanceId, true) != 0)
                    {
                        // Handle instance id value
                        try
                        {
                            // The Guid round trip rejects ids that are not GUIDs and puts valid
                            // ones into a single lowercase hyphenated form, used for the DN and
                            // the renderer cache.
                            Guid id = new Guid(instanceId);
                            instanceId = id.ToString();
                        }
                        catch (Exception e)
                        {
                            _logger.Warn("Failed to obtain instance id", e);

                            continue;
                        }

                        string instanceDistinguishedName = string.Format("CN={0},{1}", instanceId, rootProductDn);

                        string instancePath;

                        // Create instance element.
                        ConfigurationElement instanceElement = LDSConfigElement.CreateElement(item, instanceDistinguishedName, out instancePath); 

                        // Insert instance element to result list.
                        byte[] guidBytes = (byte[])item.Properties["objectGUID"][0];
                        // Keyed by the directory's objectGUID, so a repeated object replaces its
                        // earlier entry rather than adding a row.
                        Guid guid = new Guid(guidBytes);
                        lst[guid] = instanceElement;

                        // Load configuration of instance.
                        using (DirectoryEntry e = item.GetDirectoryEntry())
                        {
                            List<ConfigurationElement> lstElements = LDSConfigElement.GetElementChildren(e, instanceDistinguishedName);

                            foreach (ConfigurationElement child in lstElements)
                            {
                                instanceElement.Children.Add(child);
                            }
                        }

                        CalnoRix.Configuration.Security.InstanceEncryptionDataRederer reder;
                        if (!cache.TryGetValue(instanceId, out reder))
                        {
                            reder = new Security.InstanceEncryptionDataRederer(instanceId);
                            cache[instanceId] = reder;
                        }

                        // Children are attached before protected data is parsed, and the type
                        // definitions are collected only after parsing.
                        instanceElement.ParseProtectedData(reder);

                        CollectTypeDefinitions(instanceElement);
                    }
                }
            }
            _logger.Info("Query complete.");
            return lst;
        }

        /// <summary>
        /// Polls without blocking. A null event means the operation can never be aborted.
        /// </summary>
        private static bool IsAborted(ManualResetEvent abortEvent)
        {
            if (abortEvent == null)
            {
                return false;
            }

            // A zero timeout returns at once: true if the event has been set, false otherwise.
            return abortEvent.WaitOne(0, false);
        }

        /// <summary>
        /// Builds an OR of type-name equality tests. Example: ["A","B"] gives
        /// "(|(sx-Configuration-TypeName=A)(sx-Configuration-TypeName=B))".
        /// </summary>
        private static string GetTypesFilter(List<string> types)
        {
            StringBuilder sb = new StringBuilder();

            // An empty list gives an empty string, so the outer filter then matches every
            // configuration element.
            if (types.Count == 0)
            {
                return string.Empty;
            }

            sb.Append("(|");
            foreach (string type in types)
            {
                sb.Append("(").Append("sx-Configuration-TypeName").Append("=").Append(EscapeFilterValue(type)).Append(")");
            }

            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// Escapes the characters that have special meaning in an LDAP filter value as a backslash
        /// plus two hex digits. Example: "a*b" becomes "a\2ab". Null or empty input is returned
        /// unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    // Each character is handled once, so a backslash produced by one escape is
                    // never escaped again.
                    case '\\': sb.Append("\\5c"); break;
                    case '*': sb.Append("\\2a"); break;
                    case '(': sb.Append("\\28"); break;
                    case ')': sb.Append("\\29"); break;
                    case '\0': sb.Append("\\00"); break;
                    default: sb.Append(c); break;
                }
            }

            return sb.ToString();
        }
        #endregion
    }
}
