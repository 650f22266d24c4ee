/*
 * Upgrades a public configuration below version 3 by rewriting each incident trigger that has no
 * filter. The trigger's stored "Filter" element is read as a string, parsed as an LDAP-style
 * expression and turned into a FilterNodeDescriptor tree, whose XML becomes the trigger's Filter.
 * Parsing walks the expression tree in post-order and gathers pending conditions in a queue. And
 * and Or nodes flush that queue into one flat root descriptor, and Not nodes negate the newest
 * entry. The version is written as 3 after the filters are converted, and the private
 * configuration is left unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriVio.Core;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentsActions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Expressions;
using CalnoRix.General;

namespace CalnoRix.Configuration.Convertes
{
	public class Version2Converter : ConfigurationVersionConverter
	{
		public Version2Converter(IPublicConfiguration publicConfiguration, IPrivateConfiguration privateConfiguration, ConfigurationMap configurationMap)
			: base(publicConfiguration, privateConfiguration, configurationMap)
		{
		}

		public override bool CanConvert(PublicConfiguration config)
		{
			// Versions below 3 qualify, so the version written in DoPublicConversion makes this
			// false for the converted configuration.
			return config.ConfigurationVersion < 3;
		}

		public override bool CanConvert(PrivateConfigMngr config)
		{
			return false;
		}

		protected override void DoPrivateConversion()
		{
		}

		protected override void DoPublicConversion()
		{
			ConvertTriggersFilter();
			// Stamped after the trigger filters are rewritten.
			PublicConfiguration.ConfigurationVersion = 3;
		}

		public override string GetDescription()
		{
			return "Converts trigger filter syntax";
		}

		private void ConvertTriggersFilter()
		{
			PublicConfiguration publicConfiguration = PublicConfiguration;

			if (publicConfiguration != null)
			{
				if (publicConfiguration.IncidentsConfiguration != null)
				{
					if (publicConfiguration.IncidentsConfiguration.Triggers != null)
					{
						// Triggers that already have a Filter are skipped. If the old element is
						// missing or its expression cannot be parsed, Filter stays empty.
						foreach (IncidentTriggerConfig trigger in publicConfiguration.IncidentsConfiguration.Triggers.Values)
						{
							if (string.IsNullOrEmpty(trigger.Filter))
							{
								ConfigurationElement configurationElement = GetConfigurationElement(trigger);

								if (configurationElement != null)
								{
									ConfigurationElement filterConfigurationElement = GetElementChild(configurationElement, "Filter");

									if (filterConfigurationElement != null)
									{
										// The "as" cast gives null when the element does not
										// materialise as a string.
										string strFilter = CreateInstanceFromElement(filterConfigurationElement) as string;
										FilterNodeDescriptor filter = CreateFilter(strFilter, trigger.TableName);
										if (filter != null)
										{
											trigger.Filter = filter.ToXml();
										}
									}
								}
							}
						}
					}
				}
			}

			if (publicConfiguration != null)
			{
				if (publicConfiguration.IncidentsCustomConfiguration != null)
				{
					if (publicConfiguration.IncidentsCustomConfiguration.Triggers != null)
					{
						// The same conversion, run as a second pass with identical rules over the
						// custom incidents section.
						foreach (IncidentTriggerConfig trigger in publicConfiguration.IncidentsCustomConfiguration.Triggers.Values)
						{
							if (string.IsNullOrEmpty(trigger.Filter))
							{
								ConfigurationElement configurationElement = GetConfigurationElement(trigger);

								if (configurationElement != null)
								{
									ConfigurationElement filterConfigurationElement = GetElementChild(configurationElement, "Filter");

									if (filterConfigurationElement != null)
									{
										string strFilter = CreateInstanceFromElement(filterConfigurationElement) as string;
										FilterNodeDescriptor filter = CreateFilter(strFilter, trigger.TableName);
										if (filter != null)
										{
											trigger.Filter = filter.ToXml();
										}
									}
								}
							}
						}
					}
				}
			}
		}

		private FilterNodeDescriptor CreateFilter(string strExpression, string strTableName)
		{
			RecordLDAPFilter ldapExpression = new RecordLDAPFilter(string.Empty, null, false);
			FilterNodeDescriptor filter = null;

			try
			{
				// If the expression fails to parse, a warning is logged and null is returned, so
				// the caller leaves the trigger unchanged.
				ldapExpression = new RecordLDAPFilter(strExpression, null, false);
			}
			catch (Exception e)
			{
				log.WarnFormat("Error occurred during initialize LDAP string.{0}{1}", Environment.NewLine, sxEventLog.GetExceptionDescription(e, true));
				return filter;
			}

			List<sxLDAPQueryNode<ZalriVioBaseRecord>> lChildren = ldapExpression.GetChildren();
			Queue<LDAPTreeItem> condList = new Queue<LDAPTreeItem>();
			FilterNodeDescriptor fdParent = new FilterNodeDescriptor();

			// A root with children is walked recursively. A lone comparison has no children, so
			// its own attribute, value and operator are enqueued and then flushed into the root
			// with And.
			if (lChildren.Count > 0)
			{
				AddLDAPNodeDescriptors(lChildren, condList, ldapExpression.root.Operator, fdParent);
			}
			else
			{
				condList.Enqueue(new LDAPTreeItem(ldapExpression.root.sAttribute, ldapExpression.root.sComparableValue, ldapExpression.root.eComparationOperator));
				WapFilters(condList, eLogicalConnectives.And, fdParent);
			}

			// Only fdParent's children are passed in; the root descriptor itself is not formatted.
			WriteNodesToLog(fdParent.Childrens);
			return fdParent;
		}

		/// <summary>
		/// Depth first, each node's children are formatted before the node itself, and every call
		/// starts at level 0.
		/// </summary>
		private static void WriteNodesToLog(Collection<FilterNodeDescriptor> colFilters)
		{
			int collectionLevel = 0;

			foreach (FilterNodeDescriptor fcd in colFilters)
			{
				if (fcd.Childrens.Count > 0)
				{
					WriteNodesToLog(fcd.Childrens);
				}

				WriteNodeToLog(fcd, collectionLevel);
			}
		}

		/// <summary>
		/// Collection nodes read "This collection is true" when Negation is 0 and "false"
		/// otherwise. Item nodes split Expression into attribute and value at the offsets returned
		/// by GetComparationOperator.
		/// </summary>
		private static void WriteNodeToLog(FilterNodeDescriptor node, int collectionLevel)
		{
			if (node == null)
				return;

			string sLText = node.Expression;
			string sNegation = (node.Negation == 0 ? "true" : "false");

			if (node.IsCollection)
			{
				if (collectionLevel == 0)
				{
					collectionLevel++;
					string toLogString = string.Format("This collection is {0}", sNegation);
					return;
				}

				string format = "{0} this collection is {1}";
				int conn = node.Connective;
				string toDebugString = string.Format(format, conn.ToString(), sNegation);
				
				return;
			}

			int CBoffset;
			int Topoffset;

			eComparationOperator compOperator = FilterNodeDescriptor.GetComparationOperator(node.Expression, out CBoffset, out Topoffset);
			// With Negation 0, Equal gives an empty word and any other operator gives "is". With a
			// non-zero Negation, Equal gives "does not" and any other operator gives "is not".
			sNegation = node.Negation == 0 ? (compOperator == eComparationOperator.Equal ? "" : "is") : compOperator == eComparationOperator.Equal ? "does not" : "is not";

			string atribute = node.GetAttribute(CBoffset);
			string value = node.GetValue(CBoffset + Topoffset);
			string cmpOperator = eComparationOperatorClass.GetComparisonOperatorText(compOperator, (node.Negation == 0));

			if (string.IsNullOrEmpty(cmpOperator))
			{
				if (collectionLevel == 0)
				{
					collectionLevel++;
					string messageText = atribute + " " + sNegation + " " + value;
				}
				else
				{
					string messageText = node.Connective + " " + atribute + " " + sNegation + " " + value;
				}
			}
			else
			{
				if (collectionLevel == 0)
				{
					collectionLevel++;
					string messageText = atribute + " " + sNegation + " " + cmpOperator + " " + value;
				}
				else
				{
					string messageText = node.Connective + " " + atribute + " " + sNegation + " " + cmpOperator + " " + value;
				}
			}

		}

		/// <summary>
		/// Fills the queue in post-order: each node's children are processed under that node's
		/// operator before the node itself is walked. Because And and Or nodes flush the queue, the
		/// conditions gathered beneath them are written to fdParent together.
		/// </summary>
		private void AddLDAPNodeDescriptors(List<sxLDAPQueryNode<ZalriVioBaseRecord>> lstLDAPConditions, Queue<LDAPTreeItem> condList, eQueryOperator qryOperator, FilterNodeDescriptor fdParent)
		{
			
				// A single non-atomic node that has several children, or that sits under a Not, is
				// preceded by a collection marker carrying the parent operator. That marker later
				// becomes a "this collection" descriptor.
				if (lstLDAPConditions.Count == 1)
				{
					sxLDAPQueryNode<ZalriVioBaseRecord> ropt = lstLDAPConditions[0];

					if (!ropt.Atomic)
					{
						if (ropt.GetChildren().Count > 1 || qryOperator == eQueryOperator.Not)
						{
							condList.Enqueue(new LDAPTreeItem(true, qryOperator));
						}
					}
				}
			

			foreach (sxLDAPQueryNode<ZalriVioBaseRecord> ropt in lstLDAPConditions)
			{

					List<sxLDAPQueryNode<ZalriVioBaseRecord>> lopt = ropt.GetChildren();
					AddLDAPNodeDescriptors(lopt, condList, ropt.Operator, fdParent);
					WalkLDAPNodeDescriptors(condList, ropt, fdParent);
				
			}
		}

		/// <summary>
		/// Atomic leaves are queued, And and Or nodes write out everything pending with their
		/// connective, and Not negates the newest pending item. A non-atomic node with operator
		/// None adds nothing.
		/// </summary>
		private void WalkLDAPNodeDescriptors(Queue<LDAPTreeItem> condList, sxLDAPQueryNode<ZalriVioBaseRecord> parentOpt, FilterNodeDescriptor fdParent)
		{
			switch (parentOpt.Operator)
			{
				case eQueryOperator.None:
					if (parentOpt.Atomic)
					{
						condList.Enqueue(new LDAPTreeItem(parentOpt.sAttribute, parentOpt.sComparableValue, parentOpt.eComparationOperator));
					}

				break;

				case eQueryOperator.And:
					WapFilters(condList, eLogicalConnectives.And, fdParent);
				break;

				case eQueryOperator.Or:
					WapFilters(condList, eLogicalConnectives.Or, fdParent);
				break;

				case eQueryOperator.Not:

					// The most recent condition is marked Not, written immediately with And, and
					// then taken off the queue so that a later flush does not write it a second
					// time.
					if (condList.Count > 0 )
					{
						LDAPTreeItem lv = condList.Last();
						lv.Not = true;
						CreateSingleItemNotConditionString(lv, eLogicalConnectives.And, fdParent);

						LDAPTreeItem ld = DequeueFromRight(condList);
					}
				break;
			}
		}

		/// <summary>
		/// Removes the last item and keeps the others in order by rotating the queue until its
		/// original head comes round again. For example, [a,b,c] becomes [b,c,a] and then [c,a,b].
		/// Dequeuing c leaves a at the head, so the loop stops with [a,b] and returns c.
		/// </summary>
		private LDAPTreeItem DequeueFromRight(Queue<LDAPTreeItem> condList)
		{
			LDAPTreeItem toReach = condList.Peek();
			LDAPTreeItem ld = null;

			while (true)
			{
				ld = condList.Dequeue();

				if (condList.Peek() == toReach)
					break;
				
				condList.Enqueue(ld);
			}

			return ld;
		}

		/// <summary>
		/// Empties the whole queue into fdParent in arrival order, all with the same connective.
		/// </summary>
		private void WapFilters(Queue<LDAPTreeItem> condList, eLogicalConnectives connOper, FilterNodeDescriptor fdParent)
		{
			while (condList.Count > 0)
			{
				LDAPTreeItem lv = condList.Dequeue();
				CreateSingleItemNotConditionString(lv, connOper, fdParent);
			}
		}

		/// <summary>
		/// Not maps to IsNot. A collection marker takes Or when its operator was Or and And
		/// otherwise, ignoring connOper. Any other item becomes an item descriptor built from its
		/// Name.
		/// </summary>
		private void CreateSingleItemNotConditionString(LDAPTreeItem olci, eLogicalConnectives connOper, FilterNodeDescriptor fdParent)
		{
			eLogicalNegation Negation = (olci.Not ? eLogicalNegation.IsNot : eLogicalNegation.Is);

			if (olci.CollectionItem)
			{
				fdParent = CreateCollectionFilter(Negation, olci.CollectionOperator == eQueryOperator.Or ? eLogicalConnectives.Or : eLogicalConnectives.And, fdParent);
				return;
			}
 
			var x = CreateItemFilter(olci.Name, Negation, connOper, fdParent);
		}

		/// <summary>
		/// The first child of a parent has no connective prefix. For example, attribute "Severity"
		/// with a non-zero negation and Or reads "Severity is not" as the first child and "Or
		/// Severity is not" after that. The connective and negation are also stored as ints on the
		/// descriptor.
		/// </summary>
		private FilterNodeDescriptor CreateItemFilter(string attribute, eLogicalNegation negation, eLogicalConnectives connection, FilterNodeDescriptor parent)
		{
			string sNot = ((int)negation == 0 ? "is" : "is not");
			string expression = string.Empty;

			if (parent.Childrens.Count <= 0)
			{
				expression = string.Format("{0} {1}", attribute, sNot);

			}
			else
			{
				expression = string.Format("{0} {1} {2}", connection.ToString(), attribute, sNot);
			}

			FilterNodeDescriptor cond = new FilterNodeDescriptor(Convert.ToInt32(connection), Convert.ToInt32(negation), false, expression, false);
			parent.Childrens.Add(cond);
			return cond;
		}

		/// <summary>
		/// Works like CreateItemFilter but marks the descriptor as a collection. For example, it
		/// reads "This collection is true" as the first child and "And this collection is false"
		/// later, when negation is non-zero.
		/// </summary>
		private FilterNodeDescriptor CreateCollectionFilter(eLogicalNegation Negation, eLogicalConnectives connection, FilterNodeDescriptor parent)
		{
			string sNot = ((int)Negation == 0 ? "true" : "false");
			string expression = string.Empty;

			if (parent.Childrens.Count <= 0)
			{
				expression = string.Format("This collection is {0}", sNot);
			}
			else
			{

				expression = string.Format("{0} this collection is {1}", connection.ToString(), sNot);
			}

			FilterNodeDescriptor cond = new FilterNodeDescriptor(Convert.ToInt32(connection), Convert.ToInt32(Negation), true, expression, false);
			parent.Childrens.Add(cond);
			return cond;
		}
	}
}
