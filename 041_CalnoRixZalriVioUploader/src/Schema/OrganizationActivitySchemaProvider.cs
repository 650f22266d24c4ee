/*
 * Parses the entities and DB schema documents into collections of entities, black-listed values,
 * input tables, entity-to-table mappings, counter formats, tags and value maps, then packs them
 * into one descriptor. GetSchema triggers the work on first use by calling InitializeSchema, which
 * runs InitEntitiesMapping and then InitInputTables, and caches the result. Each parser walks
 * sibling sections in a fixed order and reads required attributes through .Value, so a missing
 * required attribute ends the whole parse with NullReferenceException. The one exception is a
 * failing entity field, which is logged and skipped.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Uploader.Schema
{
    /// <summary>
    /// Builds one ZalriVioActivitySchemaDescriptor from two XML documents: the entities schema and
    /// the DB schema. The parsers find sections by their position among sibling nodes, not by
    /// element name, so the order of sections in each file is part of the format.
    /// </summary>
    public class OrganizationActivitySchemaProvider
    {
     

        /// <summary>
        /// The two documents are the inputs. The collections below are filled by InitializeSchema
        /// and passed by reference into the descriptor; the conditional mapping, black list and
        /// tags are assigned only when their sections exist, so they can reach the descriptor as
        /// null.
        /// </summary>
        XmlDocument m_Entities;
        XmlDocument m_DBSchema;
        ZalriVioActivitySchemaDescriptor m_SchemaDescriptor;
        Collection<ZalriVioEntityInfo> m_conditionalEntityMapping;
        Collection<InputTableInfo> m_conditionalInputTables;
        Collection<InputTableInfo> m_versionedInputTables;
        Collection<ZalriVioEntityInfo> m_entityMapping;
        Collection<ZalrivioBlackListEntityInfo> m_blackListEntities;
        Collection<InputTableInfo> m_inputTables;
        Collection<InputTableMappingForEntity> m_inputTableMapping;
        CountersAggrigationFormats m_countersFormats;
        SpeicialTags m_Tags;
        Collection<TableValuMappingInfo> m_TablesValuMapping;



        #region Logger


		/// <summary>
		/// One log4net logger shared by all instances, named after this class through the declaring
		/// type of its initializer.
		/// </summary>
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#endregion Logger

        /// <summary>
        /// Only stores the two documents; nothing is parsed or checked here, so malformed content
        /// first fails in GetSchema or InitializeSchema.
        /// </summary>
        public OrganizationActivitySchemaProvider(XmlDocument entitiesSchema, System.Xml.XmlDocument dbSchema)
        {
            m_Entities = entitiesSchema;
            m_DBSchema = dbSchema;
            _log.Debug("Ctor for OrganizationActivitySchemaProvider");
        }

        public ZalriVioActivitySchemaDescriptor SchemaDescriptor
        {
            get
            {
                return m_SchemaDescriptor;
            }

            private set
            {
                m_SchemaDescriptor = value;
            }
        }

       

        /// <summary>
        /// On the first call it parses and caches the descriptor, and later calls return that same
        /// instance without rereading the documents. If parsing throws, SchemaDescriptor stays null
        /// and the next call starts over.
        /// </summary>
        public ZalriVioActivitySchemaDescriptor GetSchema()
        {
            if (SchemaDescriptor == null)
            {
                InitializeSchema();

                SchemaDescriptor = 
                    new ZalriVioActivitySchemaDescriptor
                        {
                            EntityMapping = this.m_entityMapping,
                            BlackListEntities = this.m_blackListEntities,
                            InputTables = m_inputTables,
                            InputTablesMap = m_inputTableMapping,
                            CountersFormats = this.m_countersFormats,
                            Tags = this.m_Tags,
                            ConditionalEntityMapping = this.m_conditionalEntityMapping,
                            ConditionalInputTables = this.m_conditionalInputTables,
                            VersionedInputTables = this.m_versionedInputTables,
                            TablesValuMapping =this.m_TablesValuMapping

                        };
            }

            return SchemaDescriptor;
        }

        /// <summary>
        /// The two steps fill separate fields from separate documents. Calling this directly after
        /// GetSchema replaces the fields with new collections but leaves the cached descriptor as
        /// it was.
        /// </summary>
        public void InitializeSchema()
        {
            InitEntitiesMapping();

            InitInputTables();
        }

        private void InitInputTables()
        {
            _log.Debug("Starting InitInputTables");
            m_inputTables = new Collection<InputTableInfo>();
            m_inputTableMapping = new Collection<InputTableMappingForEntity>();
            // Expects the root element to be the document's first node, with the table definitions
            // as its first child; an XML declaration or comment placed first would be read here
            // instead.
            var tReader = m_DBSchema.FirstChild.FirstChild;

            foreach (XmlNode tableNode in tReader.ChildNodes)
            {
                ExtractInputTable(tableNode, m_inputTables);
            }

            m_conditionalInputTables = new Collection<InputTableInfo>();
            // The optional sections are told apart by the Avg attribute, which marks the
            // counter-formats section. The first sibling without Avg is read as conditional tables
            // and the next one as versioned tables. Children tables, A, counters give conditional
            // tables from A and no versioned tables; tables, A, B, counters fill both; tables,
            // counters fill neither. A single optional section is therefore always read as
            // conditional.
            var conditionalMaps = tReader.NextSibling;
            var versionedMaps = conditionalMaps;
            if (conditionalMaps.Attributes.GetNamedItem("Avg") == null)
            {
                foreach (XmlNode tableNode in conditionalMaps.ChildNodes)
                {
                    ExtractInputTable(tableNode, m_conditionalInputTables);
                }

                versionedMaps = conditionalMaps.NextSibling;
            }

            m_versionedInputTables = new Collection<InputTableInfo>();
            var counters = versionedMaps;
            var counters1 = counters;
            if (versionedMaps.Attributes.GetNamedItem("Avg") == null) 
            {
                foreach (XmlNode tableNode in versionedMaps.ChildNodes)
                {
                    ExtractInputTable(tableNode, m_versionedInputTables);
                }

                counters1 = versionedMaps.NextSibling;
            }

            // All five attributes are required on the counters section; for a missing one the
            // indexer returns null and .Value throws.
            var avg = Convert.ToString(counters1.Attributes["Avg"].Value);
            var max = Convert.ToString(counters1.Attributes["Max"].Value);
            var min = Convert.ToString(counters1.Attributes["Min"].Value);
            var last = Convert.ToString(counters1.Attributes["Last"].Value);
            var Tag = Convert.ToString(counters1.Attributes["Tag"].Value);

            m_countersFormats = new CountersAggrigationFormats(avg, max, min, last, Tag);
            
           
            var counterNames = counters1.NextSibling;
            // SemiNATag is optional. When present, this node yields m_Tags and the mapping section
            // follows it; otherwise this same node is the mapping section and m_Tags is not
            // assigned.
            var Tags = counterNames.Attributes["SemiNATag"];
            if (Tags != null)
            {
                var Tag_SemiNA = Convert.ToString(Tags.Value);
                m_Tags = new SpeicialTags(Tag_SemiNA);
            }
            var maps = Tags == null ? counterNames : counterNames.NextSibling;
            foreach (XmlNode node in maps.ChildNodes)
            {
                var inputMapping = new InputTableMappingForEntity();

                /*
                 *           <mapping Entity="AppInfo" ChannelKey="Name" OrganizationKey="OrganizationKey" IdentityKey="Name" EventsCommandFields="AppInfoReplace">
                            <tables>
                                <table Name="vCUOD_AppInfo"/>
                            </tables>
                        </mapping>
                 * 
                 * */
                inputMapping.Entity = node.Attributes["Entity"].Value;
                inputMapping.ChannelKey = node.Attributes["ChannelKey"].Value;
                inputMapping.EventsCommandFields = node.Attributes["EventsCommandFields"].Value;
                inputMapping.IdentityKey = node.Attributes["IdentityKey"].Value;
                inputMapping.OrganizationKey = node.Attributes["OrganizationKey"].Value;

                inputMapping.Tables = new Collection<string>();
                // Enumerating an XmlNode walks its child nodes, so this reads the Name of each
                // child of the mapping's first child, which is expected to be the tables element.
                foreach (XmlNode tableNode in node.FirstChild)
                {
                    inputMapping.Tables.Add(tableNode.Attributes["Name"].Value);
                }

                m_inputTableMapping.Add(inputMapping);
            }


            m_TablesValuMapping = new Collection<TableValuMappingInfo>();

            // The value-mapping section is optional; when the mapping section is the last sibling,
            // m_TablesValuMapping stays an empty collection.
            var valueMap = maps.NextSibling;
            if (valueMap != null)
            {
                foreach(XmlNode  tableValueMappingRoot in valueMap.ChildNodes)
                {
                    this.m_TablesValuMapping.Add(ExtractValuMap(tableValueMappingRoot));
                        
                }
                    
            }


        }//InitInputTables


        /// <summary>
        /// Builds one table entry from its Name and adds one column mapping per child to
        /// ColumnsMap, in document order.
        /// </summary>
        private TableValuMappingInfo ExtractValuMap(XmlNode p_tableValue)
        {
            var valuTable = new TableValuMappingInfo();
            valuTable.Name = p_tableValue.Attributes["Name"].Value;
            foreach( XmlNode  valuField in p_tableValue.ChildNodes)
            {
                valuTable.ColumnsMap.Add(ExtractValuFields(valuField));
            }

            return valuTable;

        }


        /// <summary>
        /// Name is required, while a missing DefaultVal leaves it null. Each child item must have
        /// Key and Value; pairs are added in document order with no check for repeated keys.
        /// </summary>
        private ColumnMappingInfo ExtractValuFields(XmlNode valuColumn) 
        {
            var col = new ColumnMappingInfo();
            col.Name = valuColumn.Attributes["Name"].Value;
            col.DefaultVal = valuColumn.Attributes["DefaultVal"]?.Value;
            //  item Key="false" Value="User" 
            foreach (XmlNode keyVal in valuColumn.ChildNodes )
            {
                var key = keyVal.Attributes["Key"].Value;
                var value = keyVal.Attributes["Value"].Value;

                col.ValuesMap.Add(new ValueMappingInfo(key, value));
            }

            return col;
        }

        /// <summary>
        /// Name, IsCounter, Alias, IsEventsTable and Entity are required. Convert.ToBoolean accepts
        /// "true" or "false" in any case and throws FormatException for other text such as "1".
        /// </summary>
        private void ExtractInputTable(XmlNode tableNode,
            Collection<InputTableInfo> tc)
        {
            var table = new InputTableInfo(tableNode.Attributes["Name"].Value);

            table.IsCounter =
                Convert.ToBoolean(tableNode.Attributes["IsCounter"].Value);
            table.Alias =
                Convert.ToString(tableNode.Attributes["Alias"].Value);

            table.IsEventsTable = Convert.ToBoolean(tableNode.Attributes["IsEventsTable"].Value);
            
            table.Entity = Convert.ToString(tableNode.Attributes["Entity"].Value);

            table.Filter = ReadAttribute(tableNode, "Filter");
            table.Version = ReadAttribute(tableNode, "Version");

            tc.Add(table);

            foreach (XmlNode column in tableNode.ChildNodes)
            {
                AppendColumn(table, column);
            }
        }

        /// <summary>
        /// Returns string.Empty rather than null when the attribute is absent, so Filter and
        /// Version are never null.
        /// </summary>
        private string ReadAttribute(XmlNode tableNode, string name)
        {
            var f = string.Empty;
            var vAtt = tableNode.Attributes[name];
            if (vAtt != null)
                f = Convert.ToString(vAtt.Value);
            return f;
        }

        /// <summary>
        /// Name, ManagedType and Order are required. int.Parse accepts "3" but throws on "3.0" or
        /// an empty value. Columns are kept in document order; Order is stored as read and not used
        /// for sorting.
        /// </summary>
        private static void AppendColumn(InputTableInfo table,
                                        XmlNode column)
        {
            var col = new InputTableColumnInfo { ColumnName = column.Attributes["Name"].Value };
            var columnType = column.Attributes["ManagedType"].Value;
            col.Order = int.Parse(column.Attributes["Order"].Value);
            col.TypeString = columnType;

            // When ColumnType is absent, the new column keeps its starting ColumnType value.
            var propValue = column.Attributes["ColumnType"];
            if (propValue != null)
                col.ColumnType = Convert.ToInt32(propValue.Value);

            table.Columns.Add(col);
        }


        private void InitEntitiesMapping()
        {
            _log.Debug("InitEntitiesMapping  ENTER");
            m_entityMapping = new Collection<ZalriVioEntityInfo>();

            // The entities document comes in two shapes. If its first node is named Entities
            // (compared without case), that node's children are the entities and nothing else is
            // read. Otherwise that node's first child holds the entities, and the following
            // siblings hold the conditional mapping and then the black list.
            var eReader = m_Entities.FirstChild;
            var hasRootNode = string.Compare(eReader.Name, "Entities", true) == 0;
            var entity = eReader.FirstChild;
            if (hasRootNode)
            {
                entity = eReader;
            }
           

            foreach (XmlNode entityNode in entity.ChildNodes)
            {
                var e = new ZalriVioEntityInfo(entityNode.Attributes["Name"].Value);
                m_entityMapping.Add(e);

                foreach (XmlNode f in entityNode.ChildNodes)
                {
                    // A field that fails AppendField is logged and skipped, and the entity keeps
                    // its other fields. The catch reads Name again, so a field with no Name
                    // attribute still throws out of the method.
                    try
                    {
                        AppendField(e, f);
                    }
                    catch
                    {
                        var name = f.Attributes["Name"].Value;
                        _log.Error("InitEntitiesMapping - entityMapping error:   name =  " + name + "  f.InnerXml = " + f.InnerXml + "   f.InnerText = " + f.InnerText);
                    }

                }
            }

            // With an Entities root there are no sibling sections, so the conditional mapping and
            // black list stay unassigned.
            if (hasRootNode)
                return;


            var conditionalEntityMapping = entity.NextSibling;
            if (conditionalEntityMapping != null)
            {
                m_conditionalEntityMapping = new Collection<ZalriVioEntityInfo>();
                foreach (XmlNode entityNode in conditionalEntityMapping.ChildNodes)
                {
                    var e = new ZalriVioEntityInfo(entityNode.Attributes["Name"].Value);
                    m_conditionalEntityMapping.Add(e);

                    foreach (XmlNode f in entityNode.ChildNodes)
                    {
                        try
                        {
                            AppendField(e, f);
                        }
                        catch
                        {
                            var name = f.Attributes["Name"].Value;
                            _log.Error("InitEntitiesMapping - conditionalEntityMapping error:   name =  " + name + "  f.InnerXml = " + f.InnerXml + "   f.InnerText = " + f.InnerText);
                        }

                    }
                }
            } 

            // The black list is looked for only after a conditional section, so without one it is
            // never read.
            var blackListEntities = conditionalEntityMapping?.NextSibling;
            if (blackListEntities != null)
            {
                _log.Debug(String.Format("blackListEntities: {0} {1}", blackListEntities.Name, blackListEntities.ChildNodes.Count));
                m_blackListEntities = new Collection<ZalrivioBlackListEntityInfo>();
                foreach (XmlNode entityNode in blackListEntities.ChildNodes)
                {
                    var entityName = entityNode.Attributes["Name"].Value;
                    var attributeName = entityNode.Attributes["FieldName"].Value;
                    
                    
                    ZalrivioBlackListEntityInfo blackListEntityInfo = new ZalrivioBlackListEntityInfo() {
                        Entity = entityName,
                        FieldName = attributeName
                    };
                    
                   
                    blackListEntityInfo.Values = new Collection<string>();

                    if ( entityNode.ChildNodes?.Count > 0)
                    {
                        // Each child node, whether element or text, contributes its InnerText as
                        // one value.
                        foreach (XmlNode valueNode in entityNode.ChildNodes )
                        {

                            var attributeValue = valueNode.InnerText;
                            blackListEntityInfo.Values.Add(attributeValue);

                            _log.Debug($"blackListEntities:childNodes: {attributeName}= {attributeValue}");
                    }

                        // An entry is added only when it has at least one child, so a black-list
                        // element with no values is dropped.
                        m_blackListEntities.Add(blackListEntityInfo);
                    }
                }
            }
        }

        //  <field Name="GuestType" DataType="nvarchar" IsEncrypted="" IsCounter="">guest_type</field>
        private static void AppendField(ZalriVioEntityInfo p_zalriVioEnitiyINfoFields,
                    XmlNode xmlField)
        {
            // Name and DataType are required; a missing one throws, which the caller catches and
            // logs.
            var field = new ZalriVioEntityFieldInfo
            {
                Name = xmlField.Attributes["Name"].Value,
                TypeString =
                        xmlField.Attributes["DataType"].Value
            };

            // Each optional flag is set only when its value is exactly "true". This check is
            // case-sensitive, unlike Convert.ToBoolean in the table parser, so "True", "1" or an
            // absent attribute leave the flag untouched.
            var encrypt = xmlField.Attributes["IsEncrypted"];
            if (encrypt != null)
            {
                if (encrypt.Value == "true")
                    field.IsEncrypted = true;
            }

            var counter = xmlField.Attributes["IsCounter"];
            if (counter != null)
            {
                if (counter.Value == "true")
                    field.IsCounter = true;
            }

            var anonymous = xmlField.Attributes["IsAnonymous"];
            if (anonymous != null)
            {
                if (anonymous.Value == "true")
                    field.IsAnonymous = true;
            }



            var NAEnableMode = xmlField.Attributes["NAEnableMode"];
            if (NAEnableMode != null)
            {
                if (NAEnableMode.Value == "true")
                    field.NAEnableMode = true;
            }

            // TagAsField="true" sets IsCounter, the same flag that IsCounter="true" sets, so
            // either attribute marks the field as a counter.
            var tagAsField = xmlField.Attributes["TagAsField"];
            if (tagAsField != null)
            {
                if (tagAsField.Value == "true")
                    field.IsCounter = true;
            }


            // InnerText joins all the text inside the element; an element with no text gives an
            // empty string.
            field.DBField = xmlField.InnerText;

            p_zalriVioEnitiyINfoFields.Fields.Add(field);
        }
    }
}
