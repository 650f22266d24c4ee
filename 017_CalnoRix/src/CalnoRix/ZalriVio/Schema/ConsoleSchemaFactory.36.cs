/*
 * Registers column indexes on the shared Schema, copies auxiliary-class fields into the tables
 * that list those classes, offers static lookups for incident fields and hidden columns, and
 * builds counter descriptors with preset paint styles and severity thresholds.
 * PropagateAuxiliaryFields walks every table's AuxiliaryClasses and hands each missing auxiliary
 * field to CreateAuxiliaryField. That method clones the field and re-registers its custom type,
 * adapter, default counter and index under the owner table's name. The static lookups go through
 * the static Factory and yield null when it is not a ConsoleSchemaFactory. Each counter helper
 * adds a new descriptor to the collection held by a small struct passed by ref, and returns that
 * descriptor's default stress settings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Newtonsoft.Json;

using CalnoRix;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CalnoRix.Collections;

using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Schema.Common.Adapters;


namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Adds one index descriptor per table and column pair to the shared Schema. A table can
        /// appear several times, once per indexed column. For example, Processes is indexed on
        /// parentId, AccountGuid and ExeutableGuid. Table and column names are passed exactly as
        /// written, so they have to match the names used in the schema. Indexes declared on
        /// auxiliary-class tables are also what CreateAuxiliaryField copies. Those indexes must
        /// therefore be in place before PropagateAuxiliaryFields runs, or the propagated fields end
        /// up unindexed.
        /// </summary>
        private void RegisterTableIndexes()
        {
            ZalriVioSchema schema = Schema;

            // Each child table that points to its owner through parentId gets an index on that
            // column.
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Processes", "parentId"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Sessions", "parentId"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Citrix Licenses", "parentId"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("LogicalDisks", "parentId"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("FsLogixDisks", "parentId"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("FsLogixDisks", "ComputerGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Folders", "Path"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Processes", "AccountGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Processes", "ExeutableGuid"));

            schema.AddIndex(new ZalriVioTableIndexDescriptor("Sessions", "sUserAccount"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Accounts", "Account"));

            schema.AddIndex(new ZalriVioTableIndexDescriptor("VMs", "HostKey"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("VMs", "VMUUID"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("XD_Sessions", "xdMachineId"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Datastores", "hFolderPath"));
            // The third and fourth constructor arguments become IsMultiValue and Splitter, the two
            // values CreateAuxiliaryField copies when it rebuilds an index for another table.
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Datastores", "ClustersOnHostsGuids", true, IndexDelimiterSpliter.Comma));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Datastores on Hosts", "HostGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Datastores on Hosts", "DatastoreGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Datastores on Hosts", "vSANClusterGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("HFolders", "hVirtualParent"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("vDisks", "DatastoreGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("vDisks", "HostGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("vDisks", "VMGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("vDisks", "VMConfigurationUUID"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("AzureVirtualDisk", "AZVDManagedByGUID"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("vDisks", "AzureManagedMachine"));

            schema.AddIndex(new ZalriVioTableIndexDescriptor("AwsComputer", "AwsInstanceId"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("AwsWorkspace", "Id"));

            schema.AddIndex(new ZalriVioTableIndexDescriptor("AzureComputer", "AzureID"));

            schema.AddIndex(new ZalriVioTableIndexDescriptor("XD_SiteUsers", "xdSID"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("XD_Users", "AccountSid"));

            schema.AddIndex(new ZalriVioTableIndexDescriptor("XD_Sessions", "InternalSessionKeyString"));
            // Same multi-value form as the Datastores index above, with the comma splitter.
            schema.AddIndex(new ZalriVioTableIndexDescriptor("XD_Sessions", "ApplicationsInUseGuids", true, IndexDelimiterSpliter.Comma));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("LoadBalancers", "NetScalerParentGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("LBServiceGroups", "NetScalerParentGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("LBServices", "NetScalerParentGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("HDXSessions", "NetScalerParentGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Gateways", "NetScalerParentGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("STAs", "NetScalerParentGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("NICs", "NetScalerParentGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("LBServices", "ServiceGroupGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("LBServices", "LBGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("LBServiceGroups", "LBGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("STAs", "GatewayGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("NetScalers", "ObjectGuid"));
            // The predicate is true only for null and for the empty string. Any non-string object
            // turns into null through "as string", and null does not equal "", so a non-string
            // value gives false.
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Computers", "HyperVClusterName")
            {
                IgnoreValuePredicate = o => o == null || (o as string) == ""
            });

            // Uses the same null-or-empty predicate as the HyperVClusterName index.
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Computers", "HyperVConnectionID")
            {
                IgnoreValuePredicate = o => o == null || (o as string) == ""
            });
            
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Computers", "NetBios"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Computers", "FQDN"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("Computers", "ExcludeFromView"));

            schema.AddIndex(new ZalriVioTableIndexDescriptor("AvdApplicationGroups", "AvdWorkspaceGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("AvdApplicationGroups", "AvdHostPoolGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("AvdHostPools", "AvdWorkspaceGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("AvdUserSessions", "AvdHostPoolGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("AvdUserSessions", "AvdWorkspaceGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("ProcessGroups", "AvdApplicationGroupGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("ProcessGroups", "AvdWorkspaceGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("AzureComputer", "AvdSessionHostGuid"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("AzureComputer", "AvdHostPoolGuid"));

            schema.AddIndex(new ZalriVioTableIndexDescriptor("CitrixConnectionFailureLog", "objectId"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("CitrixConnectionFailureLog", "ConnectionFailureEnumValue"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("GlobalRegistrationFailureEvents", "VDAName"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("RegistrationFailureIncidents", "VDAHostname"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("XD_Brokers", "sName"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("XD_Brokers", "xdBrokerLocalName"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("ProcessGroups", "XDPublishedApplicationPublishedName"));
            schema.AddIndex(new ZalriVioTableIndexDescriptor("UAG_NICs", "UagId"));
        }

        /// <summary>
        /// Makes each table carry the auxiliary fields of the classes it lists. For every table and
        /// every name in its AuxiliaryClasses, the matching table is used only if the schema
        /// resolves it and it is flagged IsAuxClass. Among that table's fields, only those flagged
        /// IsAuxilaryField are considered. If the owner already has a field with that name, its
        /// role is widened; otherwise a clone is built and added. Fields are added to existing
        /// tables while the table names are being walked, and no tables are added.
        /// </summary>
        private void PropagateAuxiliaryFields()
        {
            // One out variable is shared by TryGetValue and the newly created field, so it is
            // overwritten on every auxiliary field.
            ZalriVioFieldDescriptor fieldDescr = null;

            foreach (string tableName in Schema.TableNames)
            {
                ZalriVioTableSchema tableSchema = Schema[tableName];

                foreach (string auxTableNname in tableSchema.AuxiliaryClasses)
                {
                    ZalriVioTableSchema auxTable = Schema[auxTableNname];

                    // A listed name that the schema does not resolve, or that names a table not
                    // flagged as an auxiliary class, is skipped without error.
                    if (auxTable != default(ZalriVioTableSchema) && auxTable.IsAuxClass)
                    {
                        foreach (ZalriVioFieldDescriptor auxField in auxTable.GetFields())
                        {
                            if (auxField.IsAuxilaryField)
                            {
                                if (tableSchema.TryGetValue(auxField.Name, out fieldDescr))
                                {
                                    // An existing field keeps its roles and gains FieldAuxData
                                    // through a bitwise OR, so repeating this leaves it unchanged.
                                    // Fields that are already auxiliary feeds are left as they
                                    // are.
                                    if (!fieldDescr.IsAuxiliaryFeed)
                                    {
                                        fieldDescr.SchemaRole |= SchemaRole.FieldAuxData;
                                    }
                                }
                                else
                                {
                                    // Once added, the field is found by TryGetValue if a second
                                    // auxiliary class of the same owner has a field of the same
                                    // name. That later field then takes the branch above instead
                                    // of adding a duplicate.
                                    fieldDescr = CreateAuxiliaryField(tableSchema.Name, auxField);
                                    tableSchema.Add(fieldDescr);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the owner table's copy of an auxiliary field. It works on a clone, links the
        /// clone back to the source descriptor, and registers any custom type, custom adapter and
        /// default counter under ownerTableName and the field's name. It then mirrors the source
        /// field's index onto the owner table. Registration uses the ownerTableName argument
        /// directly, so setting TableName afterwards does not affect it.
        /// </summary>
        private ZalriVioFieldDescriptor CreateAuxiliaryField(string ownerTableName, ZalriVioFieldDescriptor fieldDescr)
        {
            // AuxilaryFieldSource keeps a reference to the auxiliary table's descriptor that the
            // clone came from.
            ZalriVioFieldDescriptor retVal = fieldDescr.Clone();
            retVal.AuxilaryFieldSource = fieldDescr;

            Type customType;

            if (HasCustomType(retVal, out customType))
            {
                ReplaceFieldType(ownerTableName, retVal.Name, customType);
            }

            ZalriVioFieldAdapter adapter;

            if (HasCustomAdapter(retVal, out adapter))
            {
                AddCustomFieldAdapter(ownerTableName, retVal.Name, adapter);
            }

            if (retVal.IsCounter)
            {
                // The "as" cast gives null when the setting is of another type. In that case no
                // default counter is registered for the owner table.
                CounterDescriptor counterDescriptor = retVal.Settings["CounterDescriptor"] as CounterDescriptor;

                if (counterDescriptor != null)
                {
                    CounterDescriptorCollection counters = DefaultCounters[ownerTableName];
                    counters[retVal.Name] = counterDescriptor;
                }
            }

            retVal.TableName = ownerTableName;
            // The copy is marked non-virtual, whatever the source field's IsVirtual was.
            retVal.IsVirtual = false;
            ZalriVioTableIndexDescriptor indexDescriptor;

            // The lookup uses the source descriptor, not the clone, so it finds the index declared
            // on the auxiliary table. The new index keeps that index's field name, multi-value
            // flag and splitter but belongs to ownerTableName. IsIndexed is set only in this case.
            if (Schema.TryGetIndex(fieldDescr, out indexDescriptor))
            {
                ZalriVioTableIndexDescriptor index = new ZalriVioTableIndexDescriptor(ownerTableName, indexDescriptor.FieldName, indexDescriptor.IsMultiValue, indexDescriptor.Splitter);

                Schema.AddIndex(index);
                retVal.IsIndexed = true;
            }

            return retVal;
        }

        /// <summary>
        /// Returns null when the static Factory is not a ConsoleSchemaFactory. Otherwise it returns
        /// whatever incidentFieldsIndex holds for the pair of table name and incident property
        /// name.
        /// </summary>
        public static ZalriVioFieldDescriptor GetIncidentField(string tableName, string incidentPropertyName)
        {
            ConsoleSchemaFactory consoleFactory = Factory as ConsoleSchemaFactory;

            if (ReferenceEquals(consoleFactory, null))
            {
                return null;
            }

            ZalriVioFieldDescriptor fieldDescr;

            fieldDescr = consoleFactory.incidentFieldsIndex[tableName, incidentPropertyName];

            return fieldDescr;
        }

        /// <summary>
        /// Finds the field the same way GetIncidentField does and hands the raw server value to
        /// that field's Adapter for parsing. A null result can mean the factory is of another type,
        /// no field is registered for the pair, or the adapter itself returned null.
        /// </summary>
        public static object ParseIncidentProperty(string tableName, string incidentPropertyName, object serverValue)
        {
            ConsoleSchemaFactory consoleFactory = Factory as ConsoleSchemaFactory;

            if (ReferenceEquals(consoleFactory, null))
            {
                return null;
            }

            ZalriVioFieldDescriptor fieldDescr;

            fieldDescr = consoleFactory.incidentFieldsIndex[tableName, incidentPropertyName];

            if (ReferenceEquals(fieldDescr, null))
            {
                return null;
            }

            return fieldDescr.Adapter.ParseIncidentProperty(serverValue);
        }

        /// <summary>
        /// Collects the names of fields flagged InternalProperty or DBIgnore, in the order
        /// GetFields returns them. An unknown table gives an empty list rather than null.
        /// </summary>
        public static List<string> GetHiddenColumns(string tableName)
        {
            List<string> retVal = new List<string>();
            ZalriVioTableSchema table = Schema[tableName];

            if (table != null)
            {
                foreach (ZalriVioFieldDescriptor fieldDescr in table.GetFields())
                {
                    if (fieldDescr.InternalProperty || fieldDescr.DBIgnore)
                    {
                        retVal.Add(fieldDescr.Name);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Creates a scaler counter drawn by value between 0 and 1, with IgnoreMaxInHistory set and
        /// the caller's formatter. It adds the counter to counterSet's collection, then sets the
        /// default stress descriptor to judge severity by value. It calls ApplyThreshold with
        /// (true, 1, 1) for the mid level and (true, 2, 2) for the high level. The stress
        /// descriptor is returned so the caller can adjust it further.
        /// </summary>
        private static CounterStressDescriptor CreateFormattedBasicCounter(string counterName, CounterFormmaterName formatter, ref BasicCounterSet counterSet)
        {
            CounterDescriptor counterDescriptor = new CounterDescriptor(counterName);

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ByScaler;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.IgnoreMaxInHistory = true;
            counterDescriptor.PaintStyle.FormatterName = formatter;

            // Counters is a reference-typed field, so Add reaches the same collection the caller's
            // struct refers to.
            counterSet.Counters.Add(counterDescriptor);

            var retVal = counterDescriptor.StressDescriptorEx.Default;
            retVal.SeverityBy = CounterProperties.Value;
            ApplyThreshold(retVal.MidValue, true, 1, 1);
            ApplyThreshold(retVal.HighValue, true, 2, 2);

            return retVal;
        }

        /// <summary>
        /// Unlike the other helpers, this uses the Normal display type with MaxScale -17 and
        /// MinScale 0. It passes false with zeros to both ApplyThreshold calls and returns nothing,
        /// so the caller gets no handle on the stress settings.
        /// </summary>
        private static void AddBasicCounter(string counterName, ref BasicCounterSet counterSet)
        {
            CounterDescriptor counterDescriptor = new CounterDescriptor(counterName);

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;

            counterSet.Counters.Add(counterDescriptor);

            var counterStress = counterDescriptor.StressDescriptorEx.Default;
            counterStress.SeverityBy = CounterProperties.Value;
            ApplyThreshold(counterStress.MidValue, false, 0, 0);
            ApplyThreshold(counterStress.HighValue, false, 0, 0);
        }

        /// <summary>
        /// Same paint style and thresholds as CreateFormattedBasicCounter, but the formatter is
        /// fixed to CleanLabeledCounterFormatter and the counter goes into a CounterCatalogScope.
        /// </summary>
        private static CounterStressDescriptor CreateLabeledCounter(string counterName, ref CounterCatalogScope catalogScope)
        {
            CounterDescriptor counterDescriptor = new CounterDescriptor(counterName);

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ByScaler;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.IgnoreMaxInHistory = true;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            catalogScope.Counters.Add(counterDescriptor);

            var retVal = counterDescriptor.StressDescriptorEx.Default;
            retVal.SeverityBy = CounterProperties.Value;
            ApplyThreshold(retVal.MidValue, true, 1, 1);
            ApplyThreshold(retVal.HighValue, true, 2, 2);

            return retVal;
        }

        /// <summary>
        /// Like CreateLabeledCounter, but the formatter, number format and maximum scale can be
        /// chosen. The Optional and DefaultParameterValue attributes make the first three after
        /// counterName optional, defaulting to CleanLabeledCounterFormatter, null and 1. Because
        /// the ref parameter comes last, a C# caller can skip them by passing catalogScope as a
        /// named argument.
        /// </summary>
        private static CounterStressDescriptor CreateFormattedCounter(string counterName, [Optional][DefaultParameterValue(CounterFormmaterName.CleanLabeledCounterFormatter)] CounterFormmaterName formatter, [Optional][DefaultParameterValue(null)] string stringFormat, [Optional][DefaultParameterValue(1L)] long maxScale, ref CounterCatalogScope catalogScope)
        {
            CounterDescriptor counterDescriptor = new CounterDescriptor(counterName);

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ByScaler;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = maxScale;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.IgnoreMaxInHistory = true;
            counterDescriptor.PaintStyle.FormatterName = formatter;

            // A null or empty stringFormat leaves NumberFormat at whatever the PaintStyle already
            // holds.
            if (!string.IsNullOrEmpty(stringFormat))
            {
                counterDescriptor.PaintStyle.NumberFormat = stringFormat;
            }

            catalogScope.Counters.Add(counterDescriptor);

            var retVal = counterDescriptor.StressDescriptorEx.Default;
            retVal.SeverityBy = CounterProperties.Value;
            ApplyThreshold(retVal.MidValue, true, 1, 1);
            ApplyThreshold(retVal.HighValue, true, 2, 2);

            return retVal;
        }

        /// <summary>
        /// Identical in style and thresholds to CreateFormattedCounter; only the holder type
        /// differs, with the counter going into a CounterCollectionHolder.
        /// </summary>
        private static CounterStressDescriptor CreateFormattedCounterSet(string counterName, [Optional][DefaultParameterValue(CounterFormmaterName.CleanLabeledCounterFormatter)] CounterFormmaterName formatter, [Optional][DefaultParameterValue(null)] string stringFormat, [Optional][DefaultParameterValue(1L)] long maxScale, ref CounterCollectionHolder collectionHolder)
        {
            CounterDescriptor counterDescriptor = new CounterDescriptor(counterName);

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ByScaler;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = maxScale;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.IgnoreMaxInHistory = true;
            counterDescriptor.PaintStyle.FormatterName = formatter;

            if (!string.IsNullOrEmpty(stringFormat))
            {
                counterDescriptor.PaintStyle.NumberFormat = stringFormat;
            }

            collectionHolder.Counters.Add(counterDescriptor);

            var retVal = counterDescriptor.StressDescriptorEx.Default;
            retVal.SeverityBy = CounterProperties.Value;
            ApplyThreshold(retVal.MidValue, true, 1, 1);
            ApplyThreshold(retVal.HighValue, true, 2, 2);

            return retVal;
        }

        /// <summary>
        /// Same paint style as CreateLabeledCounter. The threshold calls use (true, 2, 1) for mid
        /// and (true, 3, 2) for high, instead of (1, 1) and (2, 2).
        /// </summary>
        private static CounterStressDescriptor CreateRankedCounter(string counterName, ref AzureCounterGroup counterGroup)
        {
            CounterDescriptor counterDescriptor = new CounterDescriptor(counterName);

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ByScaler;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.IgnoreMaxInHistory = true;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            counterGroup.Counters.Add(counterDescriptor);

            var retVal = counterDescriptor.StressDescriptorEx.Default;
            retVal.SeverityBy = CounterProperties.Value;
            ApplyThreshold(retVal.MidValue, true, 2, 1);
            ApplyThreshold(retVal.HighValue, true, 3, 2);

            return retVal;
        }

        /// <summary>
        /// Each of the four holder structs wraps just one CounterDescriptorCollection. The distinct
        /// types tie each counter helper to its own kind of holder, and copies of a struct still
        /// share the same collection reference.
        /// </summary>
        private struct CounterCatalogScope
        {
            public CounterDescriptorCollection Counters;
        }

        /// <summary>
        /// Holder type used only by CreateRankedCounter.
        /// </summary>
        private struct AzureCounterGroup
        {
            public CounterDescriptorCollection Counters;
        }

        /// <summary>
        /// Holder type used only by CreateFormattedCounterSet.
        /// </summary>
        private struct CounterCollectionHolder
        {
            public CounterDescriptorCollection Counters;
        }

        /// <summary>
        /// Holder type shared by CreateFormattedBasicCounter and AddBasicCounter.
        /// </summary>
        private struct BasicCounterSet
        {
            public CounterDescriptorCollection Counters;
        }
    }
}
