/*
 * Holds small helper classes that each keep one captured value, such as a request, an id, a site
 * or a connection, in a public field and expose instance predicate, selector or action methods
 * over it. These methods can be handed to LINQ calls such as Any, which HasNoMatchingRule and
 * HasMatchingRule do. Each field must be set before its methods run, or they throw a
 * NullReferenceException. Most comparisons are ordinal and ignore case, but the schedule and
 * template name filters use ==, which is case-sensitive. ConnectAsync in the partial
 * ConnectionTestRunner validates hypervisor connection settings and turns any exception into an
 * entry in Context.Errors.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Contract.EventLog;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using ProxySettings = ZalriVio.PowerShell.Common.Contract.CloudConnection.Data.ProxySettings;

// ReSharper disable StringLiteralTypo

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService
    {
        private sealed partial class ConnectionTestRunner
        {
            /// <summary>
            /// Returns the validated connection info, or null on failure. A caller must treat null
            /// as failure and read the reason from Context.Errors, because no exception escapes
            /// this method.
            /// </summary>
            internal async Task<ExtensionConnectionInfo> ConnectAsync()
            {
                try
                {
                    // Passes the test settings, this runner's ConnectSettings and the site's
                    // folder types to the owner's information source engine, which does the actual
                    // validation.
                    ExtensionConnectionInfo connectionInfo =
                        await Context.Owner.InformationSourceEngine.ValidateHypervisorConnectionSettings(
                            Context.TestSettings, ConnectSettings, Context.Site.eXDFolderTypes);

                    return connectionInfo;
                }
                catch (ExtensionConnectionException e)
                {
                    // Keeps only the message, so the exception type and stack trace are lost; all
                    // three handlers act alike.
                    Context.Errors.Add(e.Message);

                    return null;
                }
                catch (InvalidOperationException exception)
                {
                    Context.Errors.Add(exception.Message);

                    return null;
                }
                catch (Exception ex)
                {
                    // The catch-all handler makes sure failures of any other exception type also
                    // end up in Context.Errors rather than propagating.
                    Context.Errors.Add(ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Compares the name of an existing site connection with ConnectionInfo.Name, ignoring
        /// case, so "Site A" and "site a" match.
        /// </summary>
        private sealed class DuplicateSiteConnectionClosure
        {
            public ExtensionConnectionInfo ConnectionInfo;

            internal bool MatchesName(paXDSiteConnection connection)
            {
                return string.Equals(connection.sName, ConnectionInfo.Name, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Matches cluster sites whose SiteId equals Request.SiteId, ignoring case; Request must be
        /// set first.
        /// </summary>
        private sealed class ClusterSiteUpdateMatcher
        {
            public UpdateSiteRequest Request;

            internal bool MatchesSiteId(ClusterSiteModel site)
            {
                return string.Equals(site.SiteId, Request.SiteId, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// All four predicates compare against the same SiteId, ignoring case; with the static
        /// string.Equals, two null ids count as equal.
        /// </summary>
        private sealed class SiteIdFilter
        {
            public string SiteId;

            internal bool MatchesSiteId(ClusterSiteModel site)
            {
                return string.Equals(SiteId, site.SiteId, StringComparison.OrdinalIgnoreCase);
            }

            internal bool IsSameSite(ClusterSiteModel site)
            {
                return string.Equals(SiteId, site.SiteId, StringComparison.OrdinalIgnoreCase);
            }

            internal bool MatchesMonitorClientSite(MonitorClientModel monitorClient)
            {
                // Calls Equals on monitorClient.ClusterSite itself, so a client whose ClusterSite
                // is null throws instead of returning false.
                return monitorClient.ClusterSite.Equals(SiteId, StringComparison.OrdinalIgnoreCase);
            }

            internal bool MatchesTreeItemSite(cuTreeItem treeItem)
            {
                return string.Equals(treeItem.SiteId, SiteId, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class DuplicateSiteFilter
        {
            public ClusterSiteModel Site;

            /// <summary>
            /// True only for a different site with the same name. For Site {Id "1", Name "Prod"},
            /// the entry {Id "2", Name "prod"} is a duplicate, while {Id "1", Name "Prod"} is not,
            /// so the site never counts as its own duplicate.
            /// </summary>
            internal bool IsDuplicateSite(ClusterSiteModel other)
            {
                if (!string.Equals(other.SiteId, Site.SiteId, StringComparison.OrdinalIgnoreCase))
                {
                    return string.Equals(other.SiteName, Site.SiteName, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }
        }

        private sealed class ObviNexConnectionMatcher
        {
            public AddObviNexConnectionRequest Request;

            internal bool MatchesSiteName(ClusterSiteModel site)
            {
                // Only the request's name is trimmed: "  Prod " matches a site named "prod", but a
                // stored name with spaces does not. A null Request.SiteName throws.
                return string.Equals(Request.SiteName.Trim(), site.SiteName, StringComparison.OrdinalIgnoreCase);
            }

            internal bool MatchesCredentialName(KeyChainItem item)
            {
                // Looks up a keychain entry by its friendly name, so the request's Credentials
                // value is a display name rather than a key.
                return string.Equals(item.FriendlyName, Request.Credentials, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Request drives the GUID, site and credential matches. ConnectionItem must be set before
        /// MatchesKeyChainId, and UpdatedConnectionItem before SynchronizeConnection.
        /// </summary>
        private sealed class ObviNexUpdateClosure
        {
            public UpdateObviNexConnectionRequest Request;
            public cuXDSiteConnectionItem ConnectionItem;
            public cuXDSiteConnectionItem UpdatedConnectionItem;

            internal bool MatchesObjectGuid(paXDSiteConnection connection)
            {
                return string.Equals(connection.ObjectGuid, Request.Id, StringComparison.OrdinalIgnoreCase);
            }

            internal bool MatchesSiteName(ClusterSiteModel site)
            {
                return string.Equals(Request.SiteName.Trim(), site.SiteName, StringComparison.OrdinalIgnoreCase);
            }

            internal bool MatchesKeyChainId(KeyChainItem item)
            {
                return string.Equals(item.Key, ConnectionItem.KeyChainId, StringComparison.OrdinalIgnoreCase);
            }

            internal bool MatchesCredentialName(KeyChainItem item)
            {
                return string.Equals(item.FriendlyName, Request.Credentials, StringComparison.OrdinalIgnoreCase);
            }

            internal void SynchronizeConnection(cuXDSiteConnectionItem item)
            {
                // Copies changes from UpdatedConnectionItem into the given item through that
                // item's own SynchronizeChanges.
                item.SynchronizeChanges(UpdatedConnectionItem);
            }
        }

        /// <summary>
        /// Both predicates read through Connection.XDConfiguration, and the proxy match also reads
        /// ProxySettings, so each of these must be non-null.
        /// </summary>
        private sealed class ConnectionContext
        {
            public paXDSiteConnection Connection;

            internal bool MatchesSiteId(ClusterSiteModel site)
            {
                return string.Equals(Connection.XDConfiguration.SiteId, site.SiteId,
                    StringComparison.OrdinalIgnoreCase);
            }

            internal bool MatchesProxyCredentialKey(KeyChainItem item)
            {
                // Matches by keychain Key, not by friendly name, unlike ProxyCredentialFilter.
                return string.Equals(item.Key, Connection.XDConfiguration.ProxySettings.CredentialsKey,
                    StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class CloudConnectionFilter
        {
            public string Id;

            internal bool MatchesId(paXDSiteConnection connection)
            {
                // Compares the connection's ID, ignoring case.
                return string.Equals(connection.ID, Id, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class ProxyCredentialFilter
        {
            public ProxySettings ProxySettings;

            internal bool MatchesCredential(KeyChainItem item)
            {
                // Resolves the proxy credential by friendly name, ignoring case.
                return string.Equals(item.FriendlyName, ProxySettings.Credential, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class ObviNexConnectionFilter
        {
            public ExtensionConnectionInfo ConnectionInfo;

            internal bool MatchesName(paXDSiteConnection connection)
            {
                return string.Equals(connection.sName, ConnectionInfo.Name, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Both methods use ==, so "Daily" does not match "daily" here, unlike the id-based
        /// schedule filters.
        /// </summary>
        private sealed class IncidentScheduleNameFilter
        {
            public string Name;

            internal bool MatchesName(IncidentSchedule schedule)
            {
                return schedule.FriendlyName == Name;
            }

            internal bool MatchesScheduleName(IncidentSchedule schedule)
            {
                return schedule.FriendlyName == Name;
            }
        }

        private sealed class BuiltInScheduleFilter
        {
            public string Id;

            internal bool MatchesId(IncidentSchedule schedule)
            {
                // Schedule ids are compared ignoring case.
                return string.Equals(schedule.ID, Id, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class CustomScheduleFilter
        {
            public string Id;

            internal bool MatchesScheduleId(IncidentSchedule schedule)
            {
                return string.Equals(schedule.ID, Id, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class TemplateQueryClosure
        {
            public GetTriggerTemplatesRequest Request;

            /// <summary>
            /// A Default source keeps only default templates and a Custom source keeps only
            /// non-default ones; any other source value matches nothing.
            /// </summary>
            internal bool MatchesSourceAndDefault(TemplateModel template)
            {
                if (Request.Source.Value == TriggerTemplateSource.Default && template.IsDefault)
                {
                    return true;
                }

                return Request.Source.Value == TriggerTemplateSource.Custom && !template.IsDefault;
            }

            internal bool MatchesFormatType(TemplateModel template)
            {
                // Converts the template's core format type with ConvertFromCoreModel before
                // comparing, so both sides use the request's type enumeration.
                return ConvertFromCoreModel(template.FormatType) == Request.Type.Value;
            }

            internal bool MatchesName(TemplateModel template)
            {
                return string.Equals(template.Name, Request.Name, StringComparison.OrdinalIgnoreCase);
            }

            internal bool MatchesTemplateId(TemplateModel template)
            {
                return string.Equals(template.TemplateId, Request.TemplateId, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class TemplateNameClosure
        {
            public string Name;

            internal bool MatchesName(TemplateModel template)
            {
                // Uses case-sensitive ==, so a lookup by "Alert" misses a template named "alert".
                return template.Name == Name;
            }
        }

        private sealed class EventLogRuleFilter
        {
            public RemoveEventLogRuleRequest Request;

            internal bool MatchesRuleId(EventLogCollectionRuleModel rule)
            {
                return string.Equals(rule.Id, Request.RuleId, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// The exact opposite of MatchesRuleId, so a filter with it keeps every rule except the
            /// one to remove.
            /// </summary>
            internal bool DoesNotMatchRuleId(EventLogCollectionRuleModel rule)
            {
                return !string.Equals(rule.Id, Request.RuleId, StringComparison.OrdinalIgnoreCase);
            }

            internal bool HasNoMatchingRule(AgentEventLogSettingsModel settings)
            {
                // True when settings, CollectionSettings or Rules is null, or when no rule has the
                // requested id. For rules {"a", "b"} and RuleId "B" the result is false, because
                // case is ignored.
                return !(settings?.CollectionSettings?.Rules?.Any(MatchesRuleIdPredicate) ?? false);
            }

            internal bool MatchesRuleIdPredicate(EventLogCollectionRuleModel rule)
            {
                return string.Equals(rule.Id, Request.RuleId, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class EventLogRuleUpdateFilter
        {
            public UpdateEventLogRuleRequest Request;
            public EventLogCollectionRuleModel Rule;

            internal bool MatchesRuleId(EventLogCollectionRuleModel rule)
            {
                return string.Equals(rule.Id, Request.RuleId, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Checks for a name clash with other rules while skipping the rule being updated, so a
            /// rule can keep its own name.
            /// </summary>
            internal bool MatchesRuleNameIfNotId(EventLogCollectionRuleModel rule)
            {
                if (!string.Equals(rule.Id, Request.RuleId, StringComparison.OrdinalIgnoreCase))
                {
                    return string.Equals(rule.Name, Request.Name, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }

            internal EventLogCollectionRuleModel SelectRuleOrExisting(EventLogCollectionRuleModel rule)
            {
                // As a selector it leaves every rule unchanged except the one with the requested
                // id, which is replaced by Rule. For rules {a, b, c} and RuleId "b", a projection
                // yields {a, Rule, c} in the same order.
                if (!string.Equals(rule.Id, Request.RuleId, StringComparison.OrdinalIgnoreCase))
                {
                    return rule;
                }

                return Rule;
            }

            internal bool HasMatchingRule(AgentEventLogSettingsModel settings)
            {
                // A null anywhere in the chain gives false rather than throwing.
                return settings?.CollectionSettings?.Rules?.Any(EqualsRule) ?? false;
            }

            internal bool EqualsRule(EventLogCollectionRuleModel rule)
            {
                // Depends on how the rule model defines Equals, and Rule must be set or this
                // throws.
                return Rule.Equals(rule);
            }
        }

        private sealed partial class IncidentTriggerQueryClosure
        {
            /// <summary>
            /// Service and Request are set together before the partial class's other members use
            /// them.
            /// </summary>
            public ConfigurationService Service;
            public GetIncidentTriggersRequest Request;
        }
    }
}
