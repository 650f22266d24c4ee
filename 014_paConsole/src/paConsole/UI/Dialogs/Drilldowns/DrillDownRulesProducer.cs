/*
 * Turns an SBA descriptor's comma-separated Tags string into drilldown rules. Each "$Name" tag
 * without an operator becomes one rule: its source is the matching column of the entity's table
 * and its target is the SBA itself. Each tag that contains a comparison operator becomes a
 * bracketed filter string. After all tags are read, the filters are joined and written into every
 * created rule's To.Filter. A schema lookup that fails throws TagBasedException, which the public
 * entry point logs and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store.Domain;
using Extensions = CalnoRix.ZalriVio.Extensions;

namespace paConsole.UI.Dialogs.Drilldowns { 
    /// <summary>
    /// Create Drilldown Rule for Action Expert. the created rule will be consist of two parts First one the drilldown cell will contains TagBased = true and column = name of the tag. The seconds part the drilldown to
    /// created via filter that can combine several tags
    /// 
    /// ($Hostname = Testing machine) (ActionExpert = "action expert"); Hostname is one tag and ActionExpert is the second one
    /// </summary>
	public class DrillDownRulesProducer
	{
		private const string NOT_EQUALS = "<>";
		private const string EQUALS = "=";
		private const string SIGN = "$";

		/// <summary>
		/// Order matters here. The two-character operators are checked before "=", so "Size&gt;=5"
		/// is split on "&gt;=" and not on the "=" inside it.
		/// </summary>
		private readonly List<string> _filterExpression = new List<string>
		{
			">=",
			"<=",
			NOT_EQUALS,
			EQUALS
		};


        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Resolves the entity's table name and its field list, which both rule builders need.
		/// Throws TagBasedException when the table is unknown or has no fields.
		/// </summary>
		private static void ValidateTagExists(eEntityType entityType, out string tableName, out List<ZalriVioFieldDescriptor> fields)
		{
			tableName = ZalriVioSchema.EntityTypeToTableName(entityType);
			if (string.IsNullOrEmpty(tableName))
			{
				throw new TagBasedException(string.Format("Can't find table related to entity which provided: {0}", entityType));
			}
			fields = ZalriVioSchema.Current.GetFields(tableName);
			if (fields.Count == 0)
			{
				throw new TagBasedException("Can't find fields for the provided table: " + tableName);
			}
		}


		/// <summary>
		/// This is a plain substring test. Any tag that contains one of the operators anywhere
		/// counts as a filter, so it is never built as a column tag.
		/// </summary>
		private bool IsFilter(string tag)
		{
			return _filterExpression.Any(tag.Contains);
		}


		private DrillDownRules CreateDrillDownRuleRegardingTags(string tag, eEntityType entityType, SBADescriptor ad)
		{
			string tableName;
			List<ZalriVioFieldDescriptor> fields;
			ValidateTagExists(entityType, out tableName, out fields);
			// Drops the leading "$" and compares the rest with each header after its whitespace is
			// removed. For example, "$HostName" finds a column headed "Host Name". The first match
			// wins.
			ZalriVioFieldDescriptor field = fields.FirstOrDefault(f => !string.IsNullOrEmpty(f.Header) &&
			                                                            Extensions.RemoveWhitespace(f.Header).Equals(tag.Remove(0, 1)));
			if (field == null)
			{
				throw new TagBasedException("Can't find field for the provided table: " + tableName + " field name: " + tag);
			}
			string tableDisplayName = ZalriVioSchema.TableNameToTableDisplayName(tableName);

			var from = new DrillDownCell
			{
				TableName = tableName,
				TableNameDisplay = tableDisplayName,
				ColumnOrPreset = field.Header
			};
			
			// The target has no table. The rule drills into the SBA given by RootSBAId and Name,
			// and CreateExpertActionIfNeeded fills in To.Filter later.
			var to = new DrillDownToCell
			{
				TableName = string.Empty,
				TableNameDisplay = string.Empty,
				SBAId = ad.RootSBAId,
				ExpertAction = ad.Name,
				IsTagBased = true
			};
			return new DrillDownRules
			{
				From = from, To = to,
				ConfigElement = {To = {IsTagBased = true}},
				Enabled = true,
				Community = true
			};
		}

		private static void ValidateFilterOr(string tableName, string field, string value, string filter)
		{
			// Field and value are both empty when no operator was found after the first character.
			// One of them is also empty when a side of the operator is blank, as in "$Host=".
			if (string.IsNullOrEmpty(field) || string.IsNullOrEmpty(value))
			{
				//if any of part is empty -> it is wrong filter
				throw new TagBasedException("Can't find field for the provided table: " + tableName + ". Please check filter expression. filter: " + filter);
			}
		}

		private string CreateDrillDownRuleRegardingFilterExpression(string filter, eEntityType entityType)
		{
			var field = string.Empty;
			var value = string.Empty;
			var searchEqualOnly = false;


			string tableName;
			List<ZalriVioFieldDescriptor> fields;
			ValidateTagExists(entityType, out tableName, out fields);

			string filterLine = filter.Substring(1);

			foreach (string exp in _filterExpression)
			{
				// Requiring an index above 0 rejects an operator at the very start, which would
				// leave an empty field name.
				if (filterLine.IndexOf(exp, StringComparison.Ordinal) > 0)
				{
					//found relevant expression
					string[] parts = filterLine.Split(new[] {exp}, StringSplitOptions.None);
					field = parts[0];
					value = parts[1];
					if (exp == EQUALS)
					{
						searchEqualOnly = true;
					}
					break;
				}
			}
			ValidateFilterOr(tableName, field, value, filterLine);
			// Matching uses the header with its whitespace removed, but the filter that is
			// returned uses the field's Name. For example, "$HostName=\"pc1\"" with a field whose
			// Name is host_name becomes "(host_name=pc1)".
			ZalriVioFieldDescriptor f = fields.FirstOrDefault(fd => !string.IsNullOrEmpty(fd.Header) &&
			                                                         Extensions.RemoveWhitespace(fd.Header).Equals(
				                                                         field));

			if (f == null)
			{
				throw new TagBasedException("Can't find field for the provided table: " + tableName + " field name: " + field + " filter: " + filterLine + ". Please check filter expression.");
			}

			string fieldHeader = f.Name; //take name
			if (string.IsNullOrEmpty(fieldHeader))
			{
				throw new TagBasedException("Can't find  field Header for the provided table: " + tableName + " field name: " + field + " filter: " + filterLine + ". Please check filter expression.");
			}
			//take value
			string valueRaw = value.Replace("\"", "");

			filterLine = filterLine.Replace(field, fieldHeader);
			filterLine = filterLine.Replace(value, valueRaw);
			if(searchEqualOnly)
			{
				return "(" + filterLine + ")";
			} else
			{
				//yes that a bit complex: so we need field <> value  translated to  !(field=value)
				filterLine = filterLine.Replace(NOT_EQUALS, "=");
				filterLine = filterLine.Insert(0, "!");
				return "(" + filterLine + ")";
			}




		}

		public List<DrillDownRules> CreateExpertActionIfNeeded(SBADescriptor sba)
		{
			try
			{
				string tags = sba.ShareDescriptor?.Tags;
				eEntityType entityType = (eEntityType)sba.ExecutionDescriptor.AtomicEntityEx;

				int numberOfFilters = 0;

				// Null is returned, not an empty list, when there are no tags or the entity type
				// is zero.
				if (string.IsNullOrEmpty(tags) || entityType == 0)
				{
					return null; //no point it will be no drilldown at all
				}
				string[]  tagsToAdd = tags.Split(',');

				if (tagsToAdd.Length == 0)
				{
					return null;
				}

				var allFilters = new List<string>();
				var expertActionRulesCreated = new List<DrillDownRules>();

				// Empty entries from doubled or trailing commas are skipped. Entries are not
				// trimmed, so in "$A, $B" the second entry " $B" fails the StartsWith test and
				// produces neither a rule nor a filter.
				for (int i = 0; i < tagsToAdd.Length; i++)
				{
					if (!string.IsNullOrEmpty(tagsToAdd[i]))
					{
						bool isFilter = IsFilter(tagsToAdd[i]);
						if (tagsToAdd[i].StartsWith(SIGN) && !isFilter)
						{
							var drillDownRule = CreateDrillDownRuleRegardingTags(tagsToAdd[i], entityType, sba);
							if (drillDownRule != null)
							{
								expertActionRulesCreated.Add(drillDownRule);
							}
						}
						if (isFilter)
						{
							//its filter so add it . we will add it all together
							numberOfFilters++;
							allFilters.Add(CreateDrillDownRuleRegardingFilterExpression(tagsToAdd[i], entityType));
						}
					}
				}

				// Filters are attached only when at least one tag rule exists. Without one, the
				// filters are still parsed and can still throw, but an empty list comes back.
				// Example: "(a=1)" and "(!b=2)" become "(&(a=1)(!b=2))", while a single filter
				// stays unwrapped.
				if (expertActionRulesCreated.Count > 0)
				{
					//update all the drilldown to name to contain all filters
					var filtersAggregated = string.Join("", allFilters);
					if (numberOfFilters > 1)
					{
						filtersAggregated = "(&" + filtersAggregated + ")";
					}
					expertActionRulesCreated.ForEach(drillDownRule => drillDownRule.To.Filter = filtersAggregated);
				}

				return expertActionRulesCreated;
			}
			catch (Exception ex)
			{
				// Rethrows with the original stack trace, so TagBasedException still reaches the
				// caller.
				Logger.Error("Failed to create Action Expert Rule",ex);
				throw;
			}
		}
	}
}
