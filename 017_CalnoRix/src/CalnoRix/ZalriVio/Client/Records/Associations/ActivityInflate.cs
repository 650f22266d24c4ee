/*
 * Replaces identifying values in records with generated ones while keeping them consistent across
 * records. Init registers two things: the table fields whose values are replaced and remembered
 * (_map), and the fields that point at another field (_rel). ReplacePrimaryGuids swaps each value
 * in a registered field and records the original-to-replacement pair. ReplaceSecondaryGuids
 * rewrites linked fields from the pairs recorded for their target, so Init must run first, and
 * records holding referenced values should pass through ReplacePrimaryGuids before records
 * pointing at them. Flatten turns a computer snapshot into one record stream, SaveMap writes the
 * pairs out, and ClearMap forgets them while keeping the registrations.
 */
using FolderTreeSync;
using libCalnoRixCommonLIB;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;


namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    /// <summary>
    /// One instance keeps its recorded pairs until ClearMap, so a value already seen in a
    /// registered primary field gets the same replacement in every later record it processes.
    /// </summary>
    public class ActivityInflate
    {
        /// <summary>
        /// Table name, then linked field name, then a Relation naming the table and field whose map
        /// supplies replacements for that field; the first registration for a field wins.
        /// </summary>
        private Dictionary<string, Dictionary<string, Relation>> _rel = new Dictionary<string, Dictionary<string, Relation>>();
        /// <summary>
        /// Table name, then field name, then a PrimaryField whose KeyMap holds
        /// original-to-replacement pairs; an entry here is what makes ReplacePrimaryGuids touch a
        /// field.
        /// </summary>
        private Dictionary<string, Dictionary<string, PrimaryField>> _map = new Dictionary<string, Dictionary<string, PrimaryField>>();
        /// <summary>
        /// One generator for the whole instance, so successive replacements draw from a single
        /// sequence instead of reseeding on each call.
        /// </summary>
        private Random _random = new Random();
        /// <summary>
        /// Pool that every letter of a non-GUID string value is replaced from, so generated text
        /// uses only the letters A to F.
        /// </summary>
        private string[] _letterMap = new[] { "A", "B", "C", "D", "E", "F" };

        public ActivityInflate()
        {
        }

        public void Init()
        {
            // The service provider must be a paConsoleEngine for this cast to succeed; each
            // relation value must likewise be an ObservableQueryBuilder, as the cast below
            // requires.
            var viewManager = new ViewManager(((paConsoleEngine)ServiceDirector.GetService<IServiceProvider>()).RecordsDB, ServiceDirector.GetService<IServiceProvider>());
            var relations = viewManager.BuildRelations();
            // Every schema table gets empty outer entries in both dictionaries first, because the
            // two-argument AddMap and four-argument AddRel index the outer dictionary directly and
            // throw KeyNotFoundException for an unregistered table; ObjectGuid becomes a primary
            // field of each table.
            ZalriVioSchemaFactory.Schema.TableNames.ForEach(tableName =>
            {
                AddMap(tableName);
                AddRel(tableName);
                AddMap(tableName, "ObjectGuid");
            });

            foreach (var relatation in relations)
            {
                var qb = (ObservableQueryBuilder)relatation.Value;
                // The first query field is the linking side and qb.field the linked side; the
                // linked field is registered as a primary field so its replacements are recorded.
                var tableOrigin = qb.fields[0];
                var tableDest = qb.field;
                AddRel(tableOrigin.TableName, tableOrigin.Name, tableDest.TableName, tableDest.Name);
                AddMap(tableDest.TableName, tableDest.Name);
                // Relations from Computers are copied onto VMs, XD_VDA, AwsComputer and
                // AwsWorkspace under the same field name; each of those tables must already have a
                // _rel entry.
                if(tableOrigin.TableName == "Computers")
                {
                    AddRel("VMs", tableOrigin.Name, tableDest.TableName, tableDest.Name);
                    AddRel("XD_VDA", tableOrigin.Name, tableDest.TableName, tableDest.Name);
                    AddRel("AwsComputer", tableOrigin.Name, tableDest.TableName, tableDest.Name);
                    AddRel("AwsWorkspace", tableOrigin.Name, tableDest.TableName, tableDest.Name);
                }
            }
            // Name-like fields registered explicitly as primary fields, independent of any
            // relation.
            AddMap("Computers", "sName");
            AddMap("Computers", "sPrimaryDnsDomain");
            AddMap("VMs", "vmName");
            AddMap("VMs", "GuestHostName");
            AddMap("Hosts", "Name");
            AddMap("HFolders", "Name");
            AddMap("XD_DeliveryGroups", "Name");
            AddMap("XD_Brokers", "sName");
            AddMap("XD_VDA", "sName");
            AddMap("AwsComputer", "sName");
            AddMap("AwsWorkspace", "WorkspaceName");
            AddMap("XD_Folder", "Name");


            // Link the GUID field on each of these tables to the same table's ObjectGuid field.
            AddRel("XD_DeliveryGroups", "xdDeliveryGroupGUID", "XD_DeliveryGroups", "ObjectGuid");
            AddRel("XD_Applications", "XDPublishedAppGuid", "XD_Applications", "ObjectGuid");
            AddRel("XD_Brokers", "xdGUID", "XD_Brokers", "ObjectGuid");
            
            var assoNames = ZalriVioSchemaFactory.Schema.GetNamedAssoications();

            // Each link makes Table1.Property1 a primary field and makes Table2.Property2 point at
            // it.
            foreach (var nad in assoNames)
            {
                foreach (var join in nad.Links)
                {
                    AddMap(join.Table1);
                    AddMap(join.Table1, join.Property1);
                    AddRel(join.Table2);
                    AddRel(join.Table2, join.Property2, join.Table1, join.Property1);
                }
            }

            // Registered last, so it only takes effect if no earlier step already linked
            // xdMachineId on XD_Sessions, and it relies on XD_Sessions having a _rel entry.
            AddRel("XD_Sessions", "xdMachineId", "XD_VDA", "ObjectGuid");
        }

        public void ClearMap()
        {
            // Empties every KeyMap but keeps all table, field and relation registrations, so the
            // same instance can process a new batch without running Init again.
            _map.ForEach(p => p.Value.ForEach(q => q.Value.KeyMap.Clear()));
        }

        /// <summary>
        /// Creates the outer entry for a table if absent; repeated calls do nothing.
        /// </summary>
        private void AddMap(string tableName)
        {
            if (!_map.ContainsKey(tableName))
            {
                _map.Add(tableName, new Dictionary<string, PrimaryField>());
            }
        }

        private void AddRel(string tableName)
        {
            if (!_rel.ContainsKey(tableName))
            {
                _rel.Add(tableName, new Dictionary<string, Relation>());
            }
        }

        /// <summary>
        /// Requires AddRel(tableName) to have run for tableName; a field already linked keeps its
        /// first relation, so registration order in Init decides which target wins.
        /// </summary>
        private void AddRel(string tableName, string fieldName, string dstTable, string dstField)
        {
            if (!_rel[tableName].ContainsKey(fieldName))
            {
                _rel[tableName].Add(fieldName, new Relation(dstTable, dstField, tableName, fieldName));
            }
        }

        /// <summary>
        /// Requires AddMap(tableName) to have run for tableName; an existing field entry and its
        /// KeyMap are left untouched.
        /// </summary>
        private void AddMap(string tableName, string fieldName)
        {
            if (!_map[tableName].ContainsKey(fieldName))
            {
                _map[tableName].Add(fieldName, new PrimaryField());
            }
        }

        /// <summary>
        /// Rewrites, in place, each property whose table and field are in _map, and returns the
        /// same record. The value is read as text and split on CR, LF and ';' with empty pieces
        /// dropped, so "a;b\r\nc" gives the tokens a, b and c while the separators stay in the
        /// output. Null or empty values produce no tokens and are written back unchanged.
        /// </summary>
        public ZalriVioRecordData ReplacePrimaryGuids(ZalriVioRecordData data)
        {
            foreach (var prop in data.Properties)
            {
                object formattedValue = prop.Value;
                if (_map.ContainsKey(data.TableName))
                {
                    if (_map[data.TableName].ContainsKey(prop.PropertyName))
                    {
                        var inputString = (data.GetPropertyValueOrDefault(prop.PropertyName, string.Empty) ?? "").ToString();

                        var withoutLineBreaks = inputString.Split(new char[] { '\r', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries);

                        foreach (var guid in withoutLineBreaks)
                        {
                            // A token already seen in this field reuses its recorded replacement;
                            // string Replace swaps every occurrence of the token in the
                            // accumulated text.
                            if (_map[data.TableName][prop.PropertyName].KeyMap.ContainsKey(guid))
                            {
                                formattedValue = formattedValue
                           .ToString()
                           .Replace(
                           guid,
                           _map[data.TableName][prop.PropertyName].KeyMap[guid]);
                            }
                            else
                            {
                                // For an unseen token in a linked field, the replacement already
                                // recorded for the target field is preferred, so both sides of the
                                // link match.
                                if (_rel[data.TableName].ContainsKey(prop.PropertyName))
                                {
                                    var destinationIndexer = _rel[data.TableName][prop.PropertyName];
                                    if (_map[destinationIndexer.SourceTable][destinationIndexer.SourceField].KeyMap.ContainsKey(guid))
                                    {
                                        var sourceGuid = _map[destinationIndexer.SourceTable][destinationIndexer.SourceField].KeyMap[guid];
                                        formattedValue = formattedValue
                                            .ToString()
                                            .Replace(
                                            guid,
                                            sourceGuid);
                                        // Recording the pair in this field lets the next
                                        // occurrence take the lookup path above; the identity
                                        // entry makes the replacement map to itself if it later
                                        // appears as input in the target field.
                                        _map[data.TableName][prop.PropertyName].KeyMap.Add(
                                            guid,
                                            sourceGuid);
                                        if(!_map[destinationIndexer.SourceTable][destinationIndexer.SourceField].KeyMap.ContainsKey(sourceGuid))
                                        {
                                            _map[destinationIndexer.SourceTable][destinationIndexer.SourceField].KeyMap.Add(
                                            sourceGuid,                                            
                                            sourceGuid);
                                        }

                                    }
                                    else
                                    {
                                        // Neither side knows the token, so a value is generated
                                        // and ReplaceFromRelation records it in this field's map.
                                        // The same pair is then recorded under the target field,
                                        // plus an identity entry for the new value, so later
                                        // records on either side get the same replacement.
                                        formattedValue = ReplaceFromRelation(data, prop, formattedValue, guid, 
                                            out var newGuid);
                                        _map[destinationIndexer.SourceTable][destinationIndexer.SourceField].KeyMap.Add(
                                            guid,
                                            newGuid.ToString());
                                        _map[destinationIndexer.SourceTable][destinationIndexer.SourceField].KeyMap.Add(
                                            _map[destinationIndexer.SourceTable][destinationIndexer.SourceField].KeyMap[guid],
                                            _map[destinationIndexer.SourceTable][destinationIndexer.SourceField].KeyMap[guid]);
                                    }
                                }
                                else
                                {
                                    // Without a relation, the generated value is recorded only in
                                    // this field's map.
                                    formattedValue = ReplaceFromRelation(data, prop, formattedValue, guid, 
                                        out var newGuid);
                                }
                            }
                        }
                        // Written back even when no token matched, in which case it is the
                        // original value object.
                        prop.SetValue(formattedValue);
                    }

                }
            }
            return data;
        }

        /// <summary>
        /// Generates a replacement for one token, records it as guid to replacement in the current
        /// field's KeyMap, and returns the accumulated text with the token replaced; the generated
        /// value also comes back through formattingValue.
        /// </summary>
        private object ReplaceFromRelation(ZalriVioRecordData data, PropertyUpdate prop, object formattedValue, string guid, 
            out object formattingValue)
        {
            // FQDN is rebuilt from the record's current sName and sPrimaryDnsDomain instead of
            // being randomized; sName PC01 with domain corp.example gives PC01.corp.example, and a
            // missing property interpolates as empty text beside the dot.
            if(prop.PropertyName == "FQDN")
            {
                var sName = data.GetPropertyValueOrDefault("sName", null);
                var sPrimaryDnsDomain = data.GetPropertyValueOrDefault("sPrimaryDnsDomain", null);
                formattingValue = $"{sName}.{sPrimaryDnsDomain}";
                _map[data.TableName][prop.PropertyName].KeyMap.Add(
                guid,
                formattingValue.ToString());
            }
            else
            {
                ReplaceGUID(prop, guid, out formattingValue);
                _map[data.TableName][prop.PropertyName].KeyMap.Add(
                guid,
                formattingValue.ToString());
            }
            formattedValue = formattedValue
                            .ToString()
                            .Replace(guid,
                            _map[data.TableName][prop.PropertyName].KeyMap[guid]);
            return formattedValue;
        }

        /// <summary>
        /// The parameter named formattedValue is the input token, and guid is the output.
        /// </summary>
        private void ReplaceGUID(PropertyUpdate prop, object formattedValue, out object guid)
        {
            guid = string.Empty;
            // A token that parses as a GUID gets a fresh random GUID, so no part of the original
            // survives.
            if (Guid.TryParse(formattedValue.ToString(), out var guidIDp))
            {
                var g = Guid.NewGuid();
                guid = g.ToString();
                return;
            }

            if (formattedValue is string)
            {
                // Other strings keep their length and punctuation. Each digit becomes a random 0
                // to 8, since Next(9) excludes 9, and each ASCII letter becomes a random letter
                // from _letterMap; for example, PC-01 could become DA-37.
                Regex regeDigit = new Regex("[0-9]");
                guid = regeDigit.Replace((string)formattedValue,
                    new MatchEvaluator((t) => this._random.Next(9).ToString()));
                var baseGuid = _letterMap[this._random.Next(_letterMap.Length)];
                Regex regexLetter = new Regex("[A-Za-z]");
                guid = regexLetter.Replace((string)guid, 
                    new MatchEvaluator((t) => this._letterMap[this._random.Next(this._letterMap.Length)]));
            }
            else
            {
                // Non-string input is returned as it is.
                guid = formattedValue;
            }
        }

        /// <summary>
        /// Writes each table name, then each of its field names followed by one key:value line per
        /// recorded pair; the using block disposes the writer, which flushes it.
        /// </summary>
        public void SaveMap(string fileName)
        {
            {
                using (StreamWriter file = libSecureStream.SecureStream.GetStreamWriter(fileName))
                {
                    foreach(var table in this._map)
                    {
                        file.WriteLine(table.Key);
                        foreach(var fieldMap in table.Value)
                        {
                            file.WriteLine(fieldMap.Key);
                            foreach (var keyMap in fieldMap.Value.KeyMap)
                                file.WriteLine(keyMap.Key + ":" + keyMap.Value);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Rewrites each property whose table and field are in _rel, using the target field's
        /// recorded pairs, and writes every property back, unchanged when it is not linked.
        /// </summary>
        public ZalriVioRecordData ReplaceSecondaryGuids(ZalriVioRecordData data)
        {
            foreach (var prop in data.Properties)
            {
                var e = prop.GetStringValue();
                object formattedValue = prop.Value;
                if (_rel.ContainsKey(data.TableName))
                {
                    if (_rel[data.TableName].ContainsKey(prop.PropertyName))
                    {
                        var sourceTable = _rel[data.TableName][prop.PropertyName].SourceTable;
                        var sourceField = _rel[data.TableName][prop.PropertyName].SourceField;

                        var inputString = (data.GetPropertyValueOrDefault(prop.PropertyName, string.Empty) ?? "").ToString();

                        var withoutLineBreaks = inputString.Split(new char[] { '\r', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries);

                        foreach (var guid in withoutLineBreaks)
                        {
                            // Only pairs already recorded under the target field are found here,
                            // which is why the target's records must go through
                            // ReplacePrimaryGuids first.
                            if (_map[sourceTable][sourceField].KeyMap.ContainsKey(guid))
                            {
                                formattedValue = formattedValue
                           .ToString()
                           .Replace(
                               guid,
                           _map[sourceTable][sourceField].KeyMap[guid]);

                            }
                            else
                            {
                                // An unrecorded token gets a freshly generated value that is not
                                // stored, so the same unknown token in two records can receive
                                // different replacements.
                                ReplaceGUID(prop, guid, out var guidOut);
                                formattedValue = formattedValue
.ToString()
.Replace(
    guid,
guidOut.ToString());
                            }
                        }
                    }

                }
                prop.SetValue(formattedValue);
            }
            return data;
        }

        /// <summary>
        /// Lazily yields the machine record, then each session, then the records of every extension
        /// entry, skipping null collections; the FQDN is added only when enumeration reaches the
        /// machine.
        /// </summary>
        public IEnumerable<ZalriVioRecordData> Flatten(ComputerSnapshot snapshot)
        {
            if(snapshot.Machine != null)
            {

                var sName = snapshot.Machine.GetPropertyValueOrDefault("sName", null);
                var sPrimaryDnsDomain = snapshot.Machine.GetPropertyValueOrDefault("sPrimaryDnsDomain", null);
                // FQDN is added only when both parts are present, for example PC01 and
                // corp.example give PC01.corp.example.
                if (sName != null && sPrimaryDnsDomain != null)
                {
                    snapshot.Machine.AddOrUpdateProperty("FQDN", $"{sName}.{sPrimaryDnsDomain}");
                }
                yield return snapshot.Machine;
            }
            if(snapshot.Sessions != null)
            {
                foreach(var s in snapshot.Sessions)
                {
                    yield return s;
                }
            }
            if(snapshot.ExtentionData != null)
            {
                foreach(var t in snapshot.ExtentionData)
                {
                    foreach(var data in t.Records)
                    {
                        
                        yield return data;
                    }
                }
            }
        }
    }
}
