/*
 * Saves a configuration object and its element tree to an XML file and loads it back, checking
 * that the file has not changed. On save, the tree is walked with a stack and written as four
 * comma-separated text blocks: element rows, a string table, metadata and parent-child relations.
 * Repeated strings in the rows are replaced by numeric keys from stringMap. A salted SHA-256 of
 * the content and table text is stored in the metadata's ValidationString. On load, each block is
 * read and split into rows, the table and relations are rebuilt, rows are parsed by header name,
 * and the tree is reattached from index 1. The hash is then recomputed and compared, and any
 * failure is logged and rethrown as InvalidDataException.
 */
using log4net;
using CalnoRix.Configuration;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace A
{
    
    /// <summary>
    /// Encapsulates the configuration cache file mechanism
    /// </summary>
    class ConfigurationCacheFile
    {
        /// <summary>
        /// Receives the error logged when Load fails, alongside the sxTrace event written in the
        /// same catch block.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #region class variables

        /// <summary>
        /// Verifier fixed Bytes
        /// </summary>
        private static readonly byte[] HashSalt = Encoding.UTF8.GetBytes("CACHE_HASH_SALT_PLACEHOLDER");

        /// <summary>
        /// To map strings(ex. ElementName) to an integer value and save used memory.
        /// </summary>
        private Dictionary<string, string> stringMap = new Dictionary<string, string>();

        /// <summary>
        /// The current counter to value StringDictionary
        /// </summary>
        private int stringCounter;

        /// <summary>
        /// The current counter to Index
        /// </summary>
        private int elementIndex;
        #endregion CTORS
        /// <summary>
        /// Starts this file's counters, so string keys start after 2 and element indexes start at
        /// 1.
        /// </summary>
        public ConfigurationCacheFile()
        {
            // WriteCache does not reset this counter, so later saves on the same instance keep
            // counting upward; keys only need to be unique within one file.
            stringCounter = 2;
            elementIndex = 1;
        }

        #region Public Methods
        /// <summary>
        /// Returns false only when config is null; otherwise any I/O or serialization exception
        /// from WriteCache reaches the caller, and true means the file was written.
        /// </summary>
        public bool Save(ConfigurationBaseObject config, string filePath)
        {
            if (config == null) return false;
            WriteCache(config, filePath);
            return true;
        }

        /// <summary>
        /// Order matters here: BuildContent must run before BuildStringTable because ResolveString
        /// fills stringMap while the rows are built. ValidationString must be set before
        /// BuildMetaData, because the metadata row is read from the config's properties and so
        /// carries the hash into the file for Load to compare. Only the content and table text
        /// enter the hash.
        /// </summary>
        private void WriteCache(ConfigurationBaseObject config, string filePath)
        {
            ConfigurationElement root = config.RootElement;
            StringBuilder content = new StringBuilder();
            StringBuilder relations = new StringBuilder();
            // A new map per save means the table holds only strings used by this save.
            stringMap = new Dictionary<string, string>();
            PropertyInfo[] properties;
            string table = string.Empty;
            content.Append(BuildHeader(out properties));
            content.Append(BuildContent(root, relations, properties));
            string contentString = content.ToString();
            table = BuildStringTable();
            config.ValidationString = ComputeValidationString(contentString, table);
            string metaData = BuildMetaData(config);
            WriteFile(contentString, table, metaData, relations.ToString(), filePath);
        }

        #endregion Public Methods

        #region Private Methodss

        /// <summary>
        /// Computes validation String
        /// </summary>
        /// <param name="content"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        private string ComputeValidationString(string content, string table)
        {
            // Joins content and table text with no separator and hashes the result; Load calls
            // this with the exact strings it read back, so any character changed in either block
            // gives a different value.
            StringBuilder builder = new StringBuilder();
            builder.Append(content);
            builder.Append(table);
            return ComputeHash(builder.ToString());

        }

        /// <summary>
        /// Writes one row per entry as original string, comma, key, e.g. Store,3. The key is
        /// written last because AddStringEntry splits at the last comma, so a value a,b with key 5
        /// is written as a,b,5 and read back whole.
        /// </summary>
        private string BuildStringTable()
        {
            StringBuilder builder = new StringBuilder();
            foreach (var entry in stringMap)
            {
                builder.Append(entry.Key);
                builder.Append(",");
                builder.Append(entry.Value);
                builder.Append("\n");
            }
            return builder.ToString();
        }
        /// <summary>
        /// Builds and returns the header row of the column names of elements
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        private string BuildHeader(out PropertyInfo[] properties)
        {
            StringBuilder header = new StringBuilder();
            // Reflection supplies the header names, but AppendRowContent writes values in its own
            // fixed order and ParseElement finds columns by header name, so this property order
            // must match that fixed order or values are read into the wrong properties. Children
            // and TotalElementsCount are left out, matching the columns AppendRowContent writes.
            properties = typeof(ConfigurationElement).GetProperties().Where(p => p.Name != "Children" && p.Name != "TotalElementsCount").ToArray();
            header.Append("Index");
            header.Append(",");
            foreach (PropertyInfo property in properties)
            {
                header.Append(property.Name);
                header.Append(",");
            }
            // The header ends in a trailing comma before the newline; ReadHeader drops the
            // resulting empty name with RemoveEmptyEntries.
            header.Append("\n"); //for each row
            return header.ToString();
        }

        /// <summary>
        /// Writes the cache file
        /// </summary>
        private void WriteFile(string content, string table, string metaData, string relations, string filePath)
        {
            WriteAble writeAble = new WriteAble();
            XmlSerializer stringSerializer = new XmlSerializer(typeof(string));
            // Each block is first XML-serialized as a string into bytes and then stored in a byte
            // property of WriteAble, which the outer serializer writes as Base64 text;
            // DeserializeElements undoes both layers on load.
            writeAble.Content = SerializeString(content, stringSerializer);
            writeAble.StringTable = SerializeString(table, stringSerializer);
            writeAble.MetaData = SerializeString(metaData, stringSerializer);
            writeAble.Relations = SerializeString(relations, stringSerializer);

            XmlSerializer serializer = new XmlSerializer(writeAble.GetType());
            // FileMode.Create replaces any existing file at filePath.
            using (FileStream stream = new FileStream(filePath, FileMode.Create))
            {
                serializer.Serialize(stream, writeAble);
                stream.Flush();
                stream.Close();
            }

        }

        private byte[] SerializeString(string value, XmlSerializer serializer)
        {
            byte[] result = null;
            // Any serialization exception is swallowed and null is returned, so the matching
            // WriteAble property is left null.
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.Serialize(stream, value);
                    result = stream.ToArray();
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Builds MetaData String
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private string BuildMetaData(ConfigurationBaseObject config)
        {
            StringBuilder builder = new StringBuilder();
            // Every writable property except RootElement is written, with names on the first line
            // and values on the second, each followed by a comma. ApplyMetaData reads them back by
            // name, so a property added here is not restored unless ApplyMetaData also assigns it.
            var properties = typeof(ConfigurationBaseObject).GetProperties().Where(p => !p.Name.Contains("RootElement") && p.CanWrite);
            foreach (PropertyInfo property in properties)
            {
                builder.Append(property.Name);
                builder.Append(",");
            }

            builder.Append("\n");
            foreach (PropertyInfo property in properties)
            {
                object value = property.GetValue(config, null);
                // DateTime values are written as their Ticks count so ApplyMetaData can rebuild
                // them with new DateTime(ticks) regardless of culture; other values use their
                // default text, so a bool is written True or False and an enum by its member name.
                if (property.PropertyType == typeof(DateTime))
                {
                    var date = value as DateTime?;
                    if (date.HasValue)
                    {
                        value = date.Value.Ticks;
                    }
                }

                builder.Append(value);
                builder.Append(",");
            }
            return builder.ToString();
        }
        /// <summary>
        /// Traverse down tree
        /// </summary>
        /// <param name="root"></param>
        /// <param name="relations"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
        private string BuildContent(ConfigurationElement root, StringBuilder relations, PropertyInfo[] properties)
        {
            // For a null root only the header row is written; loading such a file finds no element
            // 1 in BuildTree and fails.
            if (root == null) return "";
            StringBuilder content = new StringBuilder();
            //Marking data with an index and getting their children.
            Stack<ConfigElementWrapper> stack = new Stack<ConfigElementWrapper>();
            // Indexes are assigned when a child is pushed, not when its row is written, so rows
            // appear in stack pop order. Example: root 1 with children A and B gives A=2 and B=3;
            // B is popped first, so its children take 4 onward and B's row comes before A's. Load
            // therefore matches rows by their Index column, never by position.
            elementIndex = 1;
            ConfigElementWrapper wrapper = new ConfigElementWrapper()
            {
                element = root,
                index = elementIndex
            };
            stack.Push(wrapper);
            List<int> children = new List<int>();
            string relationRow = ""; 

            while (stack.Any())
            {
                ConfigElementWrapper current = stack.Pop();
                // The same list is reused for every element; ToArray copies it into
                // current.children before the next Clear, so each wrapper keeps its own children.
                children.Clear();
                foreach (ConfigurationElement child in current.element.Children.Items.Values)
                {
                    elementIndex++;
                    wrapper = new ConfigElementWrapper()
                    {
                        element = child,
                        index = elementIndex
                    };
                    stack.Push(wrapper);
                    children.Add(elementIndex);
                }
                current.children = children.ToArray();
                content.Append(ElementToString(current, out relationRow, properties));
                relations.Append(relationRow);
                // Each relation row ends with a newline, one per element; the final newline leaves
                // an empty last row that AddRelation skips.
                relations.Append("\n");
            }
            return content.ToString();
        }

        /// <summary>
        /// Converts an element to a string
        /// </summary>
        /// <param name="wrapper"></param>
        /// <param name="relationRow"></param>
        /// <returns></returns>
        private string ElementToString(ConfigElementWrapper wrapper, out string relationRow, PropertyInfo[] properties)
        {
            StringBuilder row = new StringBuilder();
            StringBuilder relation = new StringBuilder();
            relationRow = string.Empty;
            // The relation row is the index, a comma, then each child index followed by a dot,
            // e.g. 1,2.3. for a root with children 2 and 3, or 4, for a leaf; AddRelation splits
            // on the dot and drops the empty piece after the last one.
            row.Append(wrapper.index);
            row.Append(",");
            AppendRowContent(wrapper, row);
            row.Append("\n");
            relation.Append(wrapper.index);
            relation.Append(",");
            foreach (int child in wrapper.children)
            {
                relation.Append(child);
                relation.Append('.');
            }
            relationRow = relation.ToString();
            return row.ToString();
        }

        private void AppendRowContent(ConfigElementWrapper wrapper, StringBuilder row)
        {
            // Columns follow this fixed order: Name, Path, TypeName, three flags, Version,
            // IsDeleted, DataString, Data, Restrictions, ComparableValue. String columns hold
            // string-table keys rather than text.
            row.Append(ResolveString(wrapper.element.Name) + ",");
            row.Append(ResolvePath(wrapper.element.Path) + ",");
            row.Append(ResolveString(wrapper.element.TypeName) + ",");
            // Flags are written as 1 for true and an empty column for false; ParseElement treats
            // anything other than 1 as false.
            row.Append((wrapper.element.IsAttribute ? 1.ToString() : "") + ",");
            row.Append((wrapper.element.IsContainter ? 1.ToString() : "") + ",");
            row.Append((wrapper.element.IsPsuadoKey ? 1.ToString() : "") + ",");
            // Written as its default text and read back with long.TryParse; if parsing fails the
            // loaded element keeps its constructor value.
            row.Append(wrapper.element.Version + ",");
            row.Append((wrapper.element.IsDeleted ? 1.ToString() : "") + ",");
            row.Append(ResolveString(wrapper.element.DataString) + ",");

            Object data = null;
            // Data of any type is written as its text, and line breaks and commas are removed from
            // it, because they would break the row and column splitting (a number under a comma
            // culture, a flags enum). Those characters are lost on reload.
            string text = Convert.ToString(wrapper.element.Data, System.Globalization.CultureInfo.InvariantCulture);
            if (text != null)
                data = text.Replace("\r\n", "").Replace("\n", "").Replace(",", "");
            else
                data = wrapper.element.Data;
            row.Append(data + ",");

            // Each restriction becomes a key followed by a semicolon, e.g. 7;9; for two
            // restrictions. A null Restrictions writes a lone semicolon, which ParseElement reads
            // back as an empty array, not null.
            if (wrapper.element.Restrictions != null)
                foreach (var restriction in wrapper.element.Restrictions)
                {
                    row.Append(ResolveString(restriction) + ";");
                }
            else
                row.Append(";");
            row.Append(',');
            // ComparableValue is the last column and has no comma after it, unlike the header row.
            row.Append(ResolveString(wrapper.element.ComparableValue));
        }

        private string ResolvePath(string path)
        {
            // A null path writes an empty column, which RestorePath turns into an empty string
            // rather than null. Each backslash-separated segment gets its own key, so shared
            // segments reuse one: Root\Store and Root\Users could become 3\4 and 3\5. Empty
            // segments are dropped, so a leading, trailing or doubled backslash does not survive
            // the round trip.
            if (path == null)
                return "";
            string[] parts = path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder builder = new StringBuilder();
            foreach (string part in parts)
            {
                builder.Append(ResolveString(part) + "\\");
            }
            return builder.ToString().TrimEnd(new char[] { '\\' });
        }

        private string ResolveString(string value)
        {
            // Null and empty both write an empty column, which RestoreString turns into null.
            if (string.IsNullOrEmpty(value))
                return "";
            if (stringMap.ContainsKey(value))
                return stringMap[value];
            // A new string takes the next counter value: on a fresh instance the first is 3 and
            // the second 4. A repeated string returns its existing key without advancing the
            // counter.
            stringCounter++;
            string key = stringCounter.ToString();
            stringMap[value] = key;
            return key;
        }
        /// <summary>
        /// Restore last object
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="loadData"></param>
        /// <returns></returns>
        public ConfigurationBaseObject Load(string filePath, bool loadData = true)
        {
            ConfigurationBaseObject config = null;
            // Any exception here, whether a missing file, malformed XML, a missing column, a
            // duplicate index or a hash mismatch, is logged and rethrown as the same
            // InvalidDataException, so callers cannot tell these cases apart by type.
            try
            {
                ConfigurationBaseObject baseConfig = new ConfigurationBaseObject();

                WriteAble resource = null;
                XmlSerializer serializer = new XmlSerializer(typeof(WriteAble));
                using (FileStream stream = new FileStream(filePath, FileMode.Open))
                using (XmlReader reader = XmlReader.Create(stream, CreateReaderSettings()))
                {
                    resource = serializer.Deserialize(reader) as WriteAble;
                }


                string[] stringTable;
                string stringTableString;
                string[] content;
                string contentString;
                string[] metaData;
                string metaDataString;
                string[] relationRows;
                string relationsString;

                // Each block comes back both split into rows and as its whole text; the whole
                // content and table strings are needed below to recompute the hash exactly as it
                // was computed on save.
                stringTable = DeserializeElements(resource.StringTable, out stringTableString);
                content = DeserializeElements(resource.Content, out contentString);
                metaData = DeserializeElements(resource.MetaData, out metaDataString);
                relationRows = DeserializeElements(resource.Relations, out relationsString);

                Dictionary<string, string> stringDictionary = GetStringDictionary(stringTable);
                Dictionary<int, int[]> relations;

                // FetchMetaData runs first so baseConfig holds the stored ValidationString;
                // BuildConfigFromContent returns that same object with the tree attached, which is
                // what the comparison below reads.
                FetchMetaData(baseConfig, metaData);
                relations = BuildRelationsMap(relationRows);
                config = BuildConfigFromContent(content, stringDictionary, relations, baseConfig, loadData);


                // The content and table are rehashed with the same salt and compared
                // case-sensitively with the stored value. If BuildConfigFromContent returned null,
                // reading config.ValidationString throws and is reported the same way.
                if (String.Compare(ComputeValidationString(contentString, stringTableString), config.ValidationString, false) != 0)
                    throw new InvalidDataException("Configuration cache might have been tampered.");


            }
            catch (Exception error)
            {
                Log.Error("Configuration cache failed to pass hash test.", error);
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Configuration", 0, "Configuration cache failed to pass hash test.\r\n{0}", sxDebug.GetRecursiveException(error));
                throw new InvalidDataException("Configuration cache might have been tampered.");
            }

            return config;
        }

        private static XmlReaderSettings CreateReaderSettings()
        {
            // With DTDs prohibited and no resolver, a cache file containing a DTD makes XmlReader
            // throw instead of processing it, and no external resource is fetched.
            return new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
        }

        private string[] DeserializeElements(byte[] data, out string text)
        {
            string source = string.Empty;
            // The inner string is itself an XML document, so it is read with the same restricted
            // settings. The split is on newline only, so the row after the final newline is empty.
            using (MemoryStream stream = new MemoryStream(data))
            using (XmlReader reader = XmlReader.Create(stream, CreateReaderSettings()))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(string));
                source = serializer.Deserialize(reader) as string;
            }
            text = source;
            if (source == null)
                return null;
            return source.Split(new char[] { '\n' });
        }

        /// <summary>
        /// Reads rows and builds a map of configuration elements and direct children indecies
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private Dictionary<int, int[]> BuildRelationsMap(string[] rows)
        {
            Dictionary<int, int[]> map = new Dictionary<int, int[]>();
            foreach (var row in rows)
                AddRelation(map, row);
            return map;
        }

        private static void AddRelation(Dictionary<int, int[]> map, string row)
        {
            int index;
            int child;
            List<int> children = new List<int>();
            // Rows without a comma, such as the empty final row, are ignored. Child parts that do
            // not parse as integers are skipped, a row whose index does not parse is dropped, and
            // a repeated index makes map.Add throw, which Load reports as tampering.
            string[] columns = row.Split(new char[] { ',' });
            if (columns.Count() > 1)
            {
                foreach (string part in columns[1].Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (int.TryParse(part, out child))
                        children.Add(child);
                }
                if (int.TryParse(columns[0], out index))
                    map.Add(index, children.ToArray());
            }
        }
        /// <summary>
        /// Reads the string table rows of a file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Dictionary<string, string> ReadStringTable(string filePath)
        {
            // Reads a plain text file with one value,key line per entry, using the same last-comma
            // split as the cache string table; lines without a comma are skipped.
            Dictionary<string, string> table = new Dictionary<string, string>();
            using (StreamReader reader = new StreamReader(filePath))
            {
                string line = "";
                while ((line = reader.ReadLine()) != null)
                {
                    AddStringEntry(line, table);
                }
            }
            return table;
        }

        public Dictionary<string, string> GetStringDictionary(string[] rows)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            foreach (string row in rows)
                AddStringEntry(row, table);
            return table;
        }

        private void AddStringEntry(string row, Dictionary<string, string> table)
        {
            // The key is taken after the last comma because keys are decimal numbers with no
            // commas, while values may contain them. A row with no comma, such as the empty one
            // after the final newline, is skipped; a repeated key makes Add throw.
            int separator = row.LastIndexOf(',');
            if (separator != -1)
            {
                string value = row.Substring(0, separator);
                string key = row.Substring(separator + 1);
                table.Add(key, value);
            }

        }

        public ConfigurationBaseObject BuildConfigFromFile(string filePath, Dictionary<string, string> stringTable, Dictionary<int, int[]> relations, ConfigurationBaseObject config)
        {
            Dictionary<int, ConfigElementWrapper> elements = new Dictionary<int, ConfigElementWrapper>();
            using (StreamReader reader = new StreamReader(filePath))
            {

                while (reader.ReadLine() != null) ;

            }
            return BuildTree(elements, config);
        }

        public ConfigurationBaseObject BuildConfigFromContent(string[] content, Dictionary<string, string> stringTable, Dictionary<int, int[]> relations, ConfigurationBaseObject config, bool loadData = true)
        {
            Dictionary<int, ConfigElementWrapper> elements = new Dictionary<int, ConfigElementWrapper>();
            // A null array or one with fewer than two rows returns null. The header row is then
            // replaced with null so the loop skips it along with the empty trailing row.
            if (content == null || content.Count() < 2) return null;
            Dictionary<string, int> header = ReadHeader(content[0]); //(header line)
            content[0] = null;//remove header before loop
            foreach (string row in content) //(remaining lines)
            {
                if (!string.IsNullOrEmpty(row)) AddElement(row, stringTable, relations, elements, header, loadData);
            }
            return BuildTree(elements, config);
        }

        private void AddElement(string row, Dictionary<string, string> stringTable, Dictionary<int, int[]> relations, Dictionary<int, ConfigElementWrapper> elements, Dictionary<string, int> header, bool loadData = true)
        {
            int index = 0;
            ConfigElementWrapper wrapper = ParseElement(row, stringTable, out index, relations, header, loadData);
            // Rows whose Index did not parse leave index 0 and are dropped; when two rows share an
            // index, only the first is kept.
            if (index != 0 && !elements.ContainsKey(index))
                elements.Add(index, wrapper);
        }

        private void FetchMetaData(ConfigurationBaseObject config, string[] rows)
        {
            // Metadata needs its names row and its values row; with fewer than two rows nothing is
            // assigned to config.
            if (rows.Count() > 1)
            {
                ApplyMetaData(config, rows[0], rows[1]);
            }
        }

        private void ApplyMetaData(ConfigurationBaseObject config, string header, string row)
        {
            string[] values = row.Split(new char[] { ',' });
            int count = values.Length;
            Dictionary<string, int> columns = ReadHeader(header);
            // Each property is looked up by header name, so column order in the file does not
            // matter; a missing name or a short value row gives an empty string. Text properties
            // receive that string directly, while numeric and date properties are assigned only
            // when their text parses.
            config.CallerId = GetColumnValue(columns, "CallerId", count, values);
            config.DBName = GetColumnValue(columns, "DBName", count, values);
            // The bool was written as True or False, so lower-casing and comparing with true gives
            // true only for a stored True; an empty value gives false.
            config.HasDoubleCheck = GetColumnValue(columns, "HasDoubleCheck", count, values).ToLower().Equals("true") ? true : false;
            config.InstanceName = GetColumnValue(columns, "InstanceName", count, values);
            long lastSecuredTicks;
            if (long.TryParse(GetColumnValue(columns, "LastSecuredConnection", count, values),out lastSecuredTicks))
            {
                config.LastSecuredConnection = new DateTime(lastSecuredTicks);
            }
            config.ProductKey = GetColumnValue(columns, "ProductKey", count, values);
            config.Status = ParseStatus(GetColumnValue(columns, "Status", count, values));
            config.StoreId = GetColumnValue(columns, "StoreId", count, values);
            int structureVersion = 0;
            if (int.TryParse(GetColumnValue(columns, "StructureVersion", count, values), out structureVersion))
            {
                config.StructureVersion = structureVersion;
            }
            config.UserName = GetColumnValue(columns, "UserName", count, values);
            config.ValidationString = GetColumnValue(columns, "ValidationString", count, values);
            int version=0;
            if (int.TryParse(GetColumnValue(columns, "Version", count, values), out version))
            {
                config.Version = version;
            }
            long versionTicks;
            if (long.TryParse(GetColumnValue(columns, "VersionTimestamp", count, values),out versionTicks))
            {
                config.VersionTimestamp = new DateTime(versionTicks);
            }

        }

        private ConfigurationVersionStatus ParseStatus(string status)
        {
            // Matches the exact, case-sensitive member name written by BuildMetaData; an empty or
            // unrecognised value falls back to NotJoined.
            if (status.Equals(ConfigurationVersionStatus.Joined.ToString()))
            {
                return ConfigurationVersionStatus.Joined;
            }
            else
                if (status.Equals(ConfigurationVersionStatus.NotJoined.ToString()))
                {
                    return ConfigurationVersionStatus.NotJoined;
                }
                else
                    if (status.Equals(ConfigurationVersionStatus.Offline.ToString()))
                    {
                        return ConfigurationVersionStatus.Offline;
                    }

            return ConfigurationVersionStatus.NotJoined;
        }

        private string GetColumnValue(Dictionary<string, int> columns, string name, int count, string[] values)
        {
            string value = string.Empty;
            int position = 0;
            // Returns an empty string, never null, when the name is not in the header or the row
            // has fewer values than that position.
            if (columns.TryGetValue(name, out position) && position < count)
            {
                value = values[position];
            }
            return value;
        }
        private Dictionary<string, int> ReadHeader(string header)
        {
            Dictionary<string, int> columns = new Dictionary<string, int>();
            // Empty names from the trailing comma are dropped, so positions count only named
            // columns, with Index always at position 0. A duplicated name makes Add throw.
            string[] names = header.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int position = 0; position < names.Length; position++)
            {
                columns.Add(names[position], position);
            }
            return columns;
        }

        private ConfigurationBaseObject BuildTree(Dictionary<int, ConfigElementWrapper> elements, ConfigurationBaseObject config)
        {
            // elementIndex is this file's counter. Within this class, BuildContent sets it to 1 and
            // so does BuildTree before it returns, so the root is looked up under 1. If no row has
            // that index, this line throws.
            ConfigElementWrapper root = elements[elementIndex];
            config.RootElement = root.element;
            Stack<ConfigElementWrapper> stack = new Stack<ConfigElementWrapper>();
            elementIndex = 1;
            stack.Push(root);
            while (stack.Any())//O(n)
            {
                ConfigElementWrapper current = stack.Pop();
                // Each element gets a new Children collection holding its children in relation-row
                // order; a child index with no parsed row is skipped, so its subtree is not
                // attached.
                ConfigurationElementCollection<ConfigurationElement> children = new ConfigurationElementCollection<ConfigurationElement>();
                foreach (int child in current.children)
                {
                    if (elements.ContainsKey(child))
                    {
                        children.Add(elements[child].element);
                        stack.Push(elements[child]);
                    }
                }
                current.element.Children = children;
            }
            return config;
        }
        private ConfigElementWrapper ParseElement(string row, Dictionary<string, string> stringTable, out int index, Dictionary<int, int[]> relations, Dictionary<string, int> header, bool loadData = true)
        {
            int parsedIndex;
            index = 0;
            ConfigElementWrapper wrapper = new ConfigElementWrapper();
            wrapper.element = new ConfigurationElement();
            string[] columns = row.Split(new char[] { ',' });

            // header[...] throws KeyNotFoundException when a column name is missing from the
            // header, and a row with too few columns throws IndexOutOfRangeException; Load catches
            // both. If Index does not parse, index stays 0 and AddElement discards the wrapper.
            if (int.TryParse(columns[header["Index"]], out parsedIndex))
            {
                wrapper.index = parsedIndex;
                index = parsedIndex;
            }
            wrapper.element.Name = RestoreString(columns[header["Name"]], stringTable);
            wrapper.element.Path = RestorePath(columns[header["Path"]], stringTable);
            wrapper.element.TypeName = RestoreString(columns[header["TypeName"]], stringTable);
            wrapper.element.IsAttribute = columns[header["IsAttribute"]] == 1.ToString() ? true : false;
            wrapper.element.IsContainter = columns[header["IsContainter"]] == 1.ToString() ? true : false;
            wrapper.element.IsPsuadoKey = columns[header["IsPsuadoKey"]] == 1.ToString() ? true : false;


            long version;
            if (long.TryParse(columns[header["Version"]], out version))
            {
                wrapper.element.Version = version;
            }

            wrapper.element.IsDeleted = columns[header["IsDeleted"]] == 1.ToString() ? true : false;
            wrapper.element.DataString = RestoreString(columns[header["DataString"]], stringTable);
            // Data comes back as the raw column text, not in its original type and not through the
            // string table, still without the commas and line breaks removed on save; when
            // loadData is false it is left null.
            wrapper.element.Data = loadData ? columns[header["Data"]] : null;

            string[] restrictionKeys;
            List<string> restrictions;
            // Empty pieces, including the one after the trailing semicolon or a lone semicolon,
            // are dropped, so an element saved without restrictions gets an empty array.
            restrictionKeys = columns[header["Restrictions"]].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            restrictions = new List<string>();
            foreach (var key in restrictionKeys)
            {
                restrictions.Add(RestoreString(key, stringTable));
            }
            wrapper.element.Restrictions = restrictions.ToArray();
            wrapper.element.ComparableValue = RestoreString(columns[header["ComparableValue"]], stringTable);

            List<int> children;
            children = new List<int>();
            // Children are looked up by this row's index in the relations map; an index with no
            // relation row gets an empty array.
            if (relations.ContainsKey(index))
                foreach (var child in relations[index])
                {
                    children.Add(child);
                }
            wrapper.children = children.ToArray();
            return wrapper;

        }

        private string RestorePath(string path, Dictionary<string, string> stringTable)
        {
            // Splitting keeps empty segments, which RestoreString maps to null, so they append
            // only a backslash; TrimEnd removes trailing backslashes, so an empty column becomes
            // an empty string.
            if (path == null)
                return "";
            string[] parts = path.Split(new char[] { '\\' });
            StringBuilder builder = new StringBuilder();
            foreach (string part in parts)
            {
                builder.Append(RestoreString(part, stringTable) + "\\");
            }
            return builder.ToString().TrimEnd(new char[] { '\\' });
        }

        private string RestoreString(string key, Dictionary<string, string> stringTable)
        {
            // An empty key returns null, matching how ResolveString wrote null or empty strings. A
            // key missing from the table returns the literal PROBLEM instead of throwing, so the
            // element still loads with that text.
            if (string.IsNullOrEmpty(key))
                return null;
            if (stringTable.ContainsKey(key))
                return stringTable[key];

            return "PROBLEM";
        }
        /// <summary>
        /// Computes validation string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ComputeHash(string value)
        {
            // An empty input returns an empty string without hashing. Otherwise the text is
            // encoded as UTF-16 little-endian, two bytes per character, and the 32-byte SHA-256
            // result is Base64-encoded to a 44-character string.
            if (string.IsNullOrEmpty(value)) return string.Empty;
            byte[] bytes = Encoding.Unicode.GetBytes(value);
            return Convert.ToBase64String(HashWithSalt(bytes));
        }

        private byte[] HashWithSalt(byte[] data)
        {
            // Data of length n is copied to positions 0 to n-1 and the salt follows from position
            // n, then the whole buffer is hashed with SHA-256.
            byte[] salted = new byte[data.Length + HashSalt.Length];
            for (int position = 0; position < data.Length; position++)
            {
                salted[position] = data[position];
            }
            for (int position = 0; position < HashSalt.Length; position++)
            {
                salted[position + data.Length] = HashSalt[position];
            }
            SHA256 sha = SHA256.Create();
            return sha.ComputeHash(salted);
        }
        #endregion

    }
}
