/*
 * Maps template names, compared case-insensitively, to the roles a node of that template may hold,
 * with an optional default role per template. The constructor registers a fixed set of templates
 * through BuildTemplate, which ignores a name already present, so the first registration wins.
 * GetRolesForTemplate answers unknown names with an empty list, while HasRole and
 * HasCoordinatorRole index the dictionary directly and throw KeyNotFoundException for them.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class TemplatesActivator : ITemplateActivator
    {
        /// <summary>
        /// Stores the role lists as passed rather than copying them, and GetRolesForTemplate
        /// returns that same list instance.
        /// </summary>
        private Dictionary<string, List<eRole>>  templatesDictionary;
        /// <summary>
        /// Uses the default comparer, so unlike templatesDictionary its lookups are case-sensitive.
        /// No registration in the constructor passes a default role, so it starts empty.
        /// </summary>
        private Dictionary<string, eRole>  defaultRolesDictionary;
        public TemplatesActivator()
        {
            templatesDictionary = new Dictionary<string, List<eRole>>(System.StringComparer.OrdinalIgnoreCase);
            defaultRolesDictionary = new Dictionary<string, eRole>();
            
            // With these tables, for example, LicenseAggregation appears only in datanode, all and
            // management, so only nodes of those templates are candidates for that role.
            BuildTemplate("datanode", new List<eRole>()
            {
                eRole.Monitoring,
                eRole.FolderAggregation,
                eRole.GlobalAggregation,
                eRole.AssocIndex,
                eRole.LicenseAggregation,
                eRole.ViewNode,
                eRole.MonitorsManager,
            });

            BuildTemplate("backupcoordinator", new List<eRole>()
            {
                eRole.BackupCoordinator
            });

            string coordinatorCode = BuildTemplate("coordinator", new List<eRole>()
            {
                eRole.ActiveCoordinator,
                eRole.BackupCoordinator
            });

            // Lists every role used by the other templates here, so a node of this template
            // qualifies for any of them.
            string allCode = BuildTemplate("all", new List<eRole>()
            {
                eRole.BackupCoordinator,
                eRole.ActiveCoordinator,
                eRole.FolderAggregation,
                eRole.GlobalAggregation,
                eRole.Monitoring,
                eRole.AssocIndex,
                eRole.LicenseAggregation,
                eRole.ViewNode,
                eRole.MonitorsManager,
                eRole.Broker,
                eRole.CitrixIncidentManager,
            });
            
            string folderAggregationCode = BuildTemplate("folderagg", new List<eRole>()
            {
                eRole.FolderAggregation,
                eRole.GlobalAggregation,
                eRole.ViewNode,
                eRole.MonitorsManager,
            });

            string monitorCode = BuildTemplate("monitoring", new List<eRole>()
            {
                eRole.Monitoring,
                eRole.AssocIndex,
                eRole.MonitorsManager,
                eRole.Broker,
            });

            // Equals "all" minus Monitoring, AssocIndex and Broker.
            string managementCode = BuildTemplate("management", new List<eRole>()
            {
                eRole.BackupCoordinator,
                eRole.ActiveCoordinator,
                eRole.FolderAggregation,
                eRole.GlobalAggregation,
                eRole.LicenseAggregation,
                eRole.ViewNode,
                eRole.MonitorsManager,
                eRole.CitrixIncidentManager
            });


            string viewCode = BuildTemplate("viewnode", new List<eRole>()
            {
                eRole.ViewNode,
                eRole.MonitorsManager,
            });

            string monitorOnly = BuildTemplate("monitoring_only", new List<eRole>()
            {
                eRole.Monitoring,
            });

            string indexingOnly = BuildTemplate("indexing_only", new List<eRole>()
            {
                eRole.AssocIndex,
            });
            
            string brokerOnly = BuildTemplate("broker_only", new List<eRole>()
            {
                eRole.Broker,
            });
        }

        /// <summary>
        /// Returns the code it was given in every case. For a duplicate name (case-insensitive) the
        /// existing roles and any existing default stay as they are, and the new default is
        /// ignored.
        /// </summary>
        public string BuildTemplate(string templateCode, List<eRole> roles, eRole? defaultRole = null)
        {
            if (templatesDictionary.ContainsKey(templateCode))
            {
                return templateCode;
            }

            templatesDictionary.Add(templateCode, roles);
            if (defaultRole != null)
            {
                defaultRolesDictionary.Add(templateCode, defaultRole.Value);
            }

            return templateCode;
        }

        /// <summary>
        /// Unknown templates get a fresh empty list, so callers can call Contains without a null
        /// check; known templates return the stored list itself, so a caller that changes it
        /// changes the registry.
        /// </summary>
        public List<eRole> GetRolesForTemplate(string template)
        {
            if (templatesDictionary.ContainsKey(template))
            {
                return templatesDictionary[template];
            }

            return new List<eRole>();
        }
        /// <summary>
        /// Returns null when no default was registered under that exact-case name.
        /// </summary>
        public eRole? GetDefaultRoleForTemplate(string template)
        {
            if (defaultRolesDictionary.ContainsKey(template))
            {
                return defaultRolesDictionary[template];
            }

            return null;
        }

        /// <summary>
        /// True if either coordinator role is listed.
        /// </summary>
        public bool HasCoordinatorRole(string template)
        {
            return (templatesDictionary[template].Contains(eRole.ActiveCoordinator) || templatesDictionary[template].Contains(eRole.BackupCoordinator));
        }

        public bool HasRole(string template, eRole role)
        {
            return templatesDictionary[template].Contains(role);
        }


        /// <summary>
        /// ToList returns a new list, so callers can enumerate it while more templates are being
        /// added.
        /// </summary>
        public List<string> GetRegisteredTemplates()
        {
            return templatesDictionary.Keys.ToList();
        }
    }
}
