/*
 * Converts JSON query requests into QueryParams and turns returned record data back into JSON
 * objects. On the request side, Map(QueryJsonRequest) passes the headers, body and raw JSON to the
 * main Map overload. That overload fills QueryParams and calls the private Map(body) to expand the
 * field list and Map(table, cond, options) to turn the recursive where tree into predicates. It
 * also picks a continual-query token that matches the caller's partition. On the result side,
 * Map(ZalriVioRecordData, ...) converts each property into a JToken according to its runtime type,
 * expands counter data through the ProccessPerfData helpers, and fills requested fields that did
 * not arrive with null.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using FolderTreeSync;
using paClient.ClusterMonitor.Client;
using Newtonsoft.Json.Linq;
using CalnoRix;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.TokenGenerator;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Exceptions;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Instructions.Core.Actions;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Schema.Serialization;
using FieldDescriptor = CalnoRix.ZalriVio.Client.Records.DB.FieldDescriptor;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors
{
	public class QueryJsonConverter : IQueryJsonConverter
	{
		/// <summary>
		/// Resolves "@"-prefixed field names into lists of field names in the private Map(body).
		/// </summary>
		protected IPresetResolver _presetResolver;

		/// <summary>
		/// Supplies the fixed field list used for topology overview requests.
		/// </summary>
		protected TopologyCountersFieldsNamesResolution fieldsResolver = new TopologyCountersFieldsNamesResolution();

		/// <summary>
		/// May be null, in which case the org id used for partitioning is null.
		/// </summary>
		private readonly Func<string> _getOrgID;

		/// <summary>
		/// May be null, in which case the site id used for partitioning is null.
		/// </summary>
		private readonly Func<string> _getCurrSiteID;

		/// <summary>
		/// Decodes the continual-query token strings sent by the client so their partition can be
		/// compared.
		/// </summary>
		private readonly IQueryTokenGenerator tokenGenerator = new QueryTokenGenerator();

		/// <summary>
		/// Create a new QueryJsonConverter instance
		/// </summary>
		/// <param name="getOrgID">This function gets the org id, which is used as the partition id when the isIndependentSiteMode is false.</param>
		/// <param name="getCurrSiteID">This function gets the current site id, which is used as the partition id when the isIndependentSiteMode is true.</param>
		public QueryJsonConverter(IPresetResolver presetResolve, Func<string> getOrgID = null, Func<string> getCurrSiteID = null)
		{
			_presetResolver = presetResolve;
			this._getOrgID = getOrgID;
			this._getCurrSiteID = getCurrSiteID;
		}

		/// <summary>
		/// Each true option adds one bit, so includeTag plus includeAgg gives WithTag|WithAgg; with
		/// no option set the result is None, which sends counter values down the per-field history
		/// path in ProccessPerfData.
		/// </summary>
		public CounterOptionsFlag FromCounterOptions(CounterQueryOptions counters)
		{
			var flag = CounterOptionsFlag.None;
			if (counters.includeTag) flag |= CounterOptionsFlag.WithTag;
			if (counters.includeAgg) flag |= CounterOptionsFlag.WithAgg;
			if (counters.includeTimestamp) flag |= CounterOptionsFlag.WithTimestamp;
			if (counters.aggStats) flag |= CounterOptionsFlag.AggStats;
			return flag;
		}

		/// <summary>
		/// Returns true whenever the table and field both exist in the schema and hands back the
		/// field's descriptor; it does not check that the field holds dates, so the caller also
		/// tests UseFormattingOnJsonMapping.
		/// </summary>
		static private bool IsDate(string tableName, string fieldName, out ZalriVioFieldDescriptor descriptor)
		{
			descriptor = null;
			if (ZalriVioSchemaFactory.Schema.TryGetTable(tableName, out var table))
			{
				return table.TryGetValue(fieldName, out descriptor);
			}
			return false;
		}

		/// <summary>
		/// Builds one JSON row: "key" holds the record id, then each property is written under its
		/// own name. The branches are tested in order and the first match wins, so a CounterStat
		/// goes to the AggStats branch only when returnOnlyValue is off.
		/// </summary>
		public JObject Map(ZalriVioRecordData data, QueryParams q, QueryJsonOptions options, CounterOptionsFlag flag)
		{
			var fields = q.Fields;
			var ret = new JObject();
			ret[@"key"] = data.RecordId;
			// Starts with every requested field name; names are removed as properties are seen,
			// and whatever is left is written as null at the end.
			var missingFields = new HashSet<string>( // <= make sure all fields are represented
									from f in fields
									select f.FieldName);
			bool addProp = true;
			foreach (var p in data.Properties)
			{
				addProp = true;
				// Starts as an empty object so the counter helpers can add keys to it; most
				// branches replace it.
				JToken val = new JObject();

				if (p.Value == null) val = null;
				else if (p.Value is PerfData)
				{
					if (options.counters.returnOnlyValue)
					{
						// Only the current value is returned, rounded to two decimals, so 3.14159
						// becomes 3.14.
						val = JToken.FromObject(Math.Round(((PerfData)p.Value).fCurrentValue, 2));
					}
					else
					{
						// val can come back null when no history samples exist, which is why the
						// flattening below checks for null.
						ProccessPerfData(ref val, fields, flag, p);
						if (options.counters.FlatAgg && val != null)
						{
							// Flattening writes each counter key beside the row's fields, so
							// property "cpu" with {"last":5,"avg":3} becomes "cpu_last":5 and
							// "cpu_avg":3, and "cpu" itself is not written.
							foreach (var item in val as JObject)
							{
								ret[p.PropertyName + "_" + item.Key] = item.Value;
							}

							addProp = false;
						}
					}
				}
				else if (p.Value is CounterStat && options.counters.returnOnlyValue)
				{
					val = JToken.FromObject(Math.Round(((CounterStat)p.Value).Perf().fCurrentValue, 2));
				}
				else if (((flag & CounterOptionsFlag.AggStats) != CounterOptionsFlag.None) && p.Value is CounterStat)
				{
					var CounterStat = ((CounterStat)p.Value);

					// A stat with errors or no samples maps to null, which also keeps the average
					// below from dividing by zero.
					if (CounterStat.HasErrors ||
					   CounterStat.Count == 0)
					{
						val = null;
					}
					else
					{
						if (CounterStat.AggMethod == PerfAgg.Average)
						{
							// Average stats divide Total by Count, so Total 30 with Count 3 gives
							// 10; other methods return the raw total.
							val = JToken.FromObject(((CounterStat)p.Value).Total / ((CounterStat)p.Value).Count);
						}
						else
						{
							val = JToken.FromObject(((CounterStat)p.Value).Total);
						}
					}
				}
				else if (p.Value is DateTime dt)
				{
					ZalriVioFieldDescriptor field;
					// The schema's DisplayFormat is used only when the field is flagged for
					// formatting; otherwise the value is written in round-trip "o" format.
					if (IsDate(data.TableName, p.PropertyName, out field) == true && field.UseFormattingOnJsonMapping == true)
					{
						val = JToken.FromObject(dt.ToString(field.DisplayFormat));
					}
					else
					{
						// An Unspecified value is treated as local time, so its output carries the
						// local offset; a UTC value ends with "Z".
						if (dt.Kind == DateTimeKind.Unspecified)
						{
							dt = DateTime.SpecifyKind(dt, DateTimeKind.Local);
						}

						//2021-08-03T16:58:42.0000000Z
						val = JToken.FromObject(dt.ToString("o"));
					}
				}
				else if (p.Value is ActionOutputParam aop)
				{
					val = aop.Value;
				}
				else if (p.Value is ISpecialColumnMapper specialColumnMapper)
				{
					//new case of special values, like LastLogon
					val = specialColumnMapper.GetValue();
				}
				else if (p.Value is PerfCounterUpdateRequest pur && options.counters.returnOnlyValue)
				{
					val = pur.Value;
				}
				else if (p.Value is paRecord)
				{
					// Nested records are not written, but their name is still removed from
					// missingFields below, so no null key appears for them either.
					addProp = false; //Skip resolved rows
				}
				else
				{
					// A null value would have been caught by the first branch, so this fallback to
					// an empty string is not reached.
					val = JToken.FromObject(p.Value ?? "");
					if (options.translateEnums)
					{
						// With enum translation, a numeric value becomes "number - (name)", so 2
						// on an enum whose member 2 is Running gives "2 - (Running)"; an undefined
						// number falls back to the enum's ToString.
						ZalriVioFieldDescriptor desc = GetFieldDescriptor(data.TableName, p.PropertyName);
						if (desc != null)
						{

							if (p.Value != null && desc.ColumnType.IsEnum)
							{
								var enumUnderlingType = Enum.GetUnderlyingType(desc.ColumnType);
								var val2 = Convert.ChangeType(p.Value, enumUnderlingType);
								var val3 = Enum.GetName(desc.ColumnType, val2);
								if (string.IsNullOrEmpty(val3)) val3 = Enum.ToObject(desc.ColumnType, val2)?.ToString();

								val = string.Format("{0} - ({1})", val2, (string)val3);
							}
						}

					}

				}

				if (addProp)
				{
					// In both sub-driver modes, the property matching the first sort field also
					// gets its comparable value written under the gateway's custom sort field
					// name, next to the normal value.
					if ((options.SubDriverMode == SubDriverMode.SubDriverQuery || options.SubDriverMode == SubDriverMode.SubDriverQuerySingleNode)
						&& string.Equals(p.PropertyName, q.Sort?.FirstOrDefault()?.FieldName, StringComparison.Ordinal))
					{
						if (ComparableValueExtensions.TryExtractComparableValue(p.Value, options, data.TableName, p.PropertyName,
							out var sortValue))
						{
							ret[ClusterGateway.FieldNames.CustomSortValueFieldName] = JToken.FromObject(sortValue);
						}
					}
					ret[p.PropertyName] = val;
				}

				// Runs even when the property was skipped, so skipped or flattened properties are
				// not refilled with null.
				missingFields.Remove(p.PropertyName);
			}

			foreach (var item in missingFields) // <= finally fill all missing fields
			{
				ret[item] = null;
			}
			return ret;
		}

		private static ZalriVioFieldDescriptor GetFieldDescriptor(string TableName, string PropertyNamet)
		{
			return ZalriVioSchemaFactory.Schema.GetField(TableName, PropertyNamet);
		}

		/// <summary>
		/// The request's ToString output is stored as its requestJson.
		/// </summary>
		public QueryParams Map(RunActionRequest query)
		{
			return Map(query.headers, query.query, query.ToString());
		}


		/// <summary>
		/// A topology overview always asks for every resolver field with no history, averages,
		/// maxima or severity, and gets an empty QueryOptions.
		/// </summary>
		public QueryParams Map(TopologyOverviewJsonRequest req)
		{
			var settings = new FieldDescriptor { history = 0, includeAvg = false, includeMax = false, severityLevel = false };

			var ret = new QueryParams
			{
				Email = req.headers.user.email,
				UserContext = PrincipleContext.FromUserAuthObject(req.headers.user, null, req.headers.roles),
				requestId = req.headers.requestId,
				Focus = req.body?.focus,
				Options = new QueryOptions(),
				Fields = fieldsResolver.FieldNames.Select(s => new QueryFieldsParams(s, settings.history, settings.severityLevel, settings.includeAvg, settings.includeMax)).ToArray()
			};
			if (req.body?.options != null)
			{
				ret.IncludeNodeId = req.body.options.mapNodes || req.body.options.showNodeId;
			}

			return ret;
		}

		public QueryParams Map(QueryJsonRequest query)
		{

			return Map(query.headers, query.body, query.requestJson);
		}
		/// <summary>
		/// Options stays null unless bypassCache, profiling or continual-query options are set;
		/// bypassCache creates it first, and the later blocks create it only if it is still null.
		/// </summary>
		public QueryParams Map(JsonResquestHeaders headers, QueryJsonRequestBody body, string requestJson)
		{
			var ret = new QueryParams();
			ret.Schema = body.scheme;
			ret.Table = body.table;
			ret.Focus = body.focus;
			ret.Upn = headers.user.upn;
			ret.Email = headers.user.email;
			ret.UserContext = PrincipleContext.FromUserAuthObject(headers.user, null, headers.roles);
			ret.requestId = headers.requestId;
			ret.requestJson = requestJson;

			if (body.match != null)
			{
				ret.Matchs = body.match.Select(m => new QueryMatchParams
				{
					FieldName = m.field,
					MatchTerm = m.term,
					IsRegex = m.regex
				}).ToArray();
			}

			if (body.sort != null)
			{
				ret.Sort = body.sort.Select(s =>
				{
					return new QuerySortParams()
					{
						FieldName = s.field,
						SortDirection = string.Compare(s.dir, "desc", true) == 0 ? QuerySortDirection.Desc : QuerySortDirection.Asc
					};
				}).ToArray();
			}

			if (body.fields != null)
			{
				// Can throw SchemaNotFoundException or TableNotFoundException for an unknown
				// schema or table.
				ret.Fields = Map(body);
			}

			if (body.page != null)
			{
				ret.Page = new QueryPageParams
				{
					Offset = body.page.offset,
					PageSize = body.page.size,
					TakeAll = body.page.takeAll
				};
			}
			// Filter is built even when options is null; a where clause that fails to map yields a
			// null filter.
			ret.Filter = Map(body.table, body.where, body.options);
			if (body.options != null)
			{
				ret.IncludeNodeId = body.options.mapNodes || body.options.showNodeId;
				ret.SiteId = body.options.siteId;
				ret.ExptectedNode = body.options.drillDownOrigin;
				ret.IncludeDataEmptyReason = body.options.IncludeDataEmptyReason;
				ret.SubDriverMode = body.options.SubDriverMode;
				ret.NodeId = body.options.nodeId;
				ret.IsIndependentSiteMode = body.options.isIndependentSiteMode;
				if (body.options.bypassCache)
				{
					ret.Options = new QueryOptions();
					ret.Options.BypassResultCache = body.options.bypassCache;
				}
				if (body.options.dataLoss != null)
				{
					ret.DataLoss = new DataLossQueryOptions()
					{
						Threshold = body.options.dataLoss.threshold,
						Timeout = body.options.dataLoss.timeout
					};
				}

				if (body.options.profiling)
				{
					if (ret.Options == null)
					{
						ret.Options = new QueryOptions();
					}
					ret.Options.DoProfiling = body.options.profiling;
					
				}

				if (body.options.continualQueryOptions != null)
				{
					if (ret.Options == null)
					{
						ret.Options = new QueryOptions();
					}

					// Either delegate may be missing, leaving its id null.
					string orgId = this._getOrgID?.Invoke();
					string currentSiteId = this._getCurrSiteID?.Invoke();

					ret.PartitionID = GetPartitionId(body.options.isIndependentSiteMode, orgId, currentSiteId);

					// Only a token issued for this partition is used; if none matches, queryToken
					// is null while the other continual settings are still copied.
					var optionsToken = GetMatchingContinualQueryToken(body.options.continualQueryOptions.continualQueryTokens, ret.PartitionID);
					ret.Options.ContinualQueryOptions = new ContinualQueryOptions()
					{
						queryToken = optionsToken,
						action = body.options.continualQueryOptions.action,
						firstResultDelay = body.options.continualQueryOptions.firstResultDelay,
						collectInterval = body.options.continualQueryOptions.collectInterval,
						ttlSeconds = body.options.continualQueryOptions.ttlSeconds,
						retrySeconds = body.options.continualQueryOptions.retrySeconds,
						forceQuery = body.options.continualQueryOptions.forceQuery,
						maxCacheAgeInSeconds = body.options.continualQueryOptions.maxCacheAgeInSeconds
					};
				}
			}

            // Virtual tables outside the "Main" schema need the node id for registration, so this
            // overrides whatever the options set.
            if (ret.Schema != "Main") //Not a standart domain
            {
                if (ZalriVioSchemaFactory.Factory.TryGetVirtualTable(ret.Table) != null) //Virtual table -> Requier nodeId for registaration
                {
                    ret.IncludeNodeId = true;
                }
            }

            return ret;
		}
        /// <summary>
        /// Tokens are decoded in order and the first one whose partition equals the target is
        /// returned; a null or empty collection gives null.
        /// </summary>
        private QueryToken GetMatchingContinualQueryToken(IReadOnlyCollection<string> continualQueryTokens, string targetPartitionID)
        {
            if (continualQueryTokens == null || !continualQueryTokens.Any()) return null;

            foreach (string encryptedToken in continualQueryTokens)
            {
                QueryToken queryToken = this.tokenGenerator.ReadToken(encryptedToken);
                if (queryToken.PartitionID == targetPartitionID)
                {
                    return queryToken;
                }
            }
            return null;
        }

        /// <summary>
        /// In independent site mode the current site id is the partition; otherwise the org id is.
        /// For example, mode true with site "s1" and org "o1" gives "s1".
        /// </summary>
        static string GetPartitionId(bool isIndependentSiteMode, string orgId, string currentSiteId)
		{
			//in independent site mode the site is already the org
			return isIndependentSiteMode ? currentSiteId : orgId;
		}

		/// <summary>
		/// With no option flags, the output follows each field's own history settings; with any
		/// flag set, it follows the flags. Severity affected-field details are added afterwards in
		/// both cases.
		/// </summary>
		private void ProccessPerfData(ref JToken val, QueryFieldsParams[] fields, CounterOptionsFlag flag, PropertyUpdate p)
		{
			if (flag == CounterOptionsFlag.None)
			{
				FillAllCounterPropInfo(ref val, fields, p);
			}
			else
			{
				FillSomeCounterPropInfo(ref val, flag, p);
			}

			FillCounterPropInfo(ref val, p);
		}

		private void FillSomeCounterPropInfo(ref JToken val, CounterOptionsFlag flag, PropertyUpdate p)
		{
			var perf = (PerfData)p.Value;
			// "last" is always written; each flag adds its own keys on top.
			val["last"] = JToken.FromObject(perf.fCurrentValue);
			if ((flag & CounterOptionsFlag.WithTag) != CounterOptionsFlag.None)
			{
				val["tag"] = perf.Tag;
			}
			if ((flag & CounterOptionsFlag.WithTimestamp) != CounterOptionsFlag.None)
			{
				// Falls back to the local current time when the counter has no last value.
				val["time"] = perf.LastValue?.TimeStamp ?? DateTime.Now;
			}
			if ((flag & CounterOptionsFlag.WithAgg) != CounterOptionsFlag.None)
			{
				val["avg"] = perf.fAvarageInHistory;
				val["max"] = perf.fMaxInHistory;
				val["tmin"] = perf.fMinValue;
				val["tmax"] = perf.fMaxValue;
				val["tavg"] = perf.fAvarageValue;
			}
			// AggMinMax writes the same "avg" and "max" keys as WithAgg, so when both are set
			// those keys hold the same values.
			if ((flag & CounterOptionsFlag.AggMinMax) != CounterOptionsFlag.None)
			{
				val["avg"] = perf.fAvarageInHistory;
				val["max"] = perf.fMaxInHistory;
			}
		}

		private void FillAllCounterPropInfo(ref JToken val, IEnumerable<QueryFieldsParams> fields, PropertyUpdate p)
		{
			// ToDictionary throws on duplicate requested field names, and the lookups below throw
			// if this property was not among the requested fields.
			var fieldDictionary = fields.ToDictionary(f => f.FieldName, f => f);
			var severityLevel = fieldDictionary[p.PropertyName].SeverityLevel;
			var includeAvg = fieldDictionary[p.PropertyName].IncludeAvg;
			var includeMax = fieldDictionary[p.PropertyName].IncludeMax;
			var counterValue = (PerfData)p.Value;
			// Each history sample becomes {value, timestamp as epoch time}, plus avg and max when
			// the field asked for them; avg and max are counter-wide values repeated on every
			// sample.
			var t = counterValue.HistorySamples?.Select<CalnoRix.ZalriVio.Performance.HistoryValue, object>(a => 
			{
				dynamic obj = new ExpandoObject();
				obj.value = a.Value;
				obj.timestamp = CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary.TimeConvertors.ConvertToEpochTime(a.TimeStamp);
				if (includeAvg) obj.avg = counterValue.fAvarageInHistory;
				if (includeMax) obj.max = counterValue.fMaxInHistory;
				return obj;
			}).ToArray();

			var values = t != null ? JArray.FromObject(t) : null;

			// Without samples the whole property maps to null, and no tag or severity is written.
			if (values is { Count: > 0 })
			{
				val["values"] = values;
				if (severityLevel) val["severityLevel"] = counterValue.SeverityLevelValue;
				val["tag"] = counterValue.Tag ?? "";
			}
			else
			{
				val = null;
			}
		}

		private void FillCounterPropInfo(ref JToken val, PropertyUpdate p)
		{
			// Only severity-level updates that still have an object value get "affectedFields",
			// listing the non-null threshold counters; an empty list adds nothing.
			if (p is SeverityLevelPropertyUpdate affectedFields)
			{
				if (val != null)
				{
					var affectedFieldsObj = affectedFields.AffecteFields?.CountersForThreshhold?.Where(c => c != null).Select(c => new { CounterName = c.CounterName, LoadOfNode = c.dValue, LoadValue = c.LoadValue, Tag = c.Tag }).ToArray();
					var affectedFieldsArray = affectedFieldsObj != null ? JArray.FromObject(affectedFieldsObj) : null;
					if (affectedFieldsArray != null && affectedFieldsArray.Count > 0)
					{
						val["affectedFields"] = affectedFieldsArray;
					}
				}
			}
		}

		/// <summary>
		/// Turns the where tree into predicates recursively. A node without a field is logical:
		/// "and" is checked before "or", and "or" before "not". A "not" wraps its single child into
		/// a one-item list.
		/// </summary>
		public QueryBooleanParams Map(string table, Condition cond, QueryJsonOptions options)
		{

			if (cond == null) return null;
			if (string.IsNullOrEmpty(cond.field))
			{
				//This condition is logical condition and not an regular filter cencition
				IEnumerable<Condition> conditions = null;
				string logicalOp = null;
				if (cond.and != null)
				{
					conditions = cond.and;
					logicalOp = @"and";
				}
				else if (cond.or != null)
				{
					conditions = cond.or;
					logicalOp = @"or";
				}
				else if (cond.not != null)
				{
					conditions = cond.not.ItemToList(true);
					logicalOp = @"not";
				}

				// Children that map to null are dropped, and a logical node with no remaining
				// children maps to null itself.
				var items = conditions?.Select(c => Map(table, c, options))
								.Where(i => i != null).ToArray();
				if (items == null || items.Length == 0) return null;

				return new QueryLogicalParams
				{
					LogicalOperator = logicalOp,
					Items = items
				};


			}
			else
			{
				// Any exception while mapping a field condition results in null, so that condition
				// drops out of the filter.
				try
				{
					// An empty field name is passed as "" to the schema lookup; an unknown field
					// gives null.
					var p = ZalriVioSchemaFactory.Schema[table][cond.field ?? ""];
					if (p == null) return null;
					PropertyUpdate val = null;
					if (cond.value == null)
					{
						// A null value produces a bare PropertyUpdate with no value set.
						val = new PropertyUpdate();

					}
					else
					{
						var factory = PropertyUpdateFactory.Default;
						var type = p.ColumnType;
						if (p.IsCounter)
						{
							// Counter conditions always compare as floats, so the value is
							// converted to a single-precision number first.
							type = typeof(float);
							cond.value = Convert.ToSingle(cond.value);
						}
						else
						{
							if (p.ColumnType == typeof(DateTime))
							{
								if (cond.value != null)
								{
									// Dates are parsed with the request's pattern or "yyyy-MM-dd
									// HH:mm:ss"; if parsing fails, the original value is kept.
									var format = options.datePattern ?? "yyyy-MM-dd HH:mm:ss";
									if (DateTime.TryParseExact(cond.value.ToString(), format,
										  CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt))
									{
										cond.value = dt;
									}
								}

							}
							else if (p.ColumnType.IsEnum)
							{
								// Enum columns build the update from the incoming value's own type
								// instead of the enum type.
								type = cond.value.GetType();
							}
						}

						val = factory.GetPropertyUpdateByType(type);
						val.SetValue(cond.value);
					}


					val.PropertyName = cond.field;
					return new QueryPredicate
					{
						Operator = cond.op,
						Field = val
					};
				}
				catch (Exception)
				{
				}
			}
			return null;

		}

		private QueryFieldsParams[] Map(QueryJsonRequestBody body)
		{
			if (body.fields == null) return null;
			// The schema is checked before the table is looked up, so an invalid schema is
			// reported first.
			if (!DBCatalog.IsValidSchema(body.scheme)) throw new SchemaNotFoundException("Invalid schema name '" + body.scheme + "'");

			var ret = new List<QueryFieldsParams>();
			var table = ZalriVioSchemaFactory.Schema[body.table];
			if (table == null) throw new TableNotFoundException("Invalid table name '" + body.table + "'");

			foreach (var f in body.fields)
			{
				// "*" adds every table field using this entry's settings and stops reading later
				// entries; entries before it are kept as well, so names can repeat.
				if (f.field == "*")
				{
					ret.AddMany(table.GetFields().Select(d => new QueryFieldsParams(d.Name, f.history, f.severityLevel, f.includeAvg, f.includeMax)));
					break;
				}

				// "@name" resolves a preset on the request's table, and "@table.name" on the named
				// table; only the first two dot-separated parts are used.
				if (f.field.StartsWith("@"))
				{ //Preset resolve
					var name = f.field.Substring(1);
					var tableName = body.table;
					if (name.Contains("."))
					{
						var fnp = name.Split('.');
						tableName = fnp[0];
						name = fnp[1];
					}
					var ff = _presetResolver.ResolvePreset(tableName, name);
					ret.AddMany(ff.Select(n => new QueryFieldsParams(n, f.history, f.severityLevel, f.includeAvg, f.includeMax)));
				}
				else if (table.Contains(f.field))
				{
					ret.Add(new QueryFieldsParams(f.field, f.history, f.severityLevel, f.includeAvg, f.includeMax));
				}
			}

			return ret.ToArray();
		}
	}
}
