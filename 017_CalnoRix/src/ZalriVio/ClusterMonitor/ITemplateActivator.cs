/*
 * Maps template strings to eRole sets and back. It can query a template's roles, build a template
 * from a code and role list with an optional default role (null when omitted), and list registered
 * templates.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using System.Collections.Generic;

namespace ZalriVio.ClusterMonitor
{
    public interface ITemplateActivator
    {
        List<eRole> GetRolesForTemplate(string template);
        bool HasCoordinatorRole(string template);
        bool HasRole(string template, eRole role);
        string BuildTemplate(string templateCode, List<eRole> roles, eRole? defaultRole = null);
        List<string> GetRegisteredTemplates();
    }
}
