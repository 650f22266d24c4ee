/*
 * Represents a host pool as a record that names itself by its name and resource group, and exposes
 * the GUIDs that link it to its resource group and workspace.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public sealed class paAvdHostPoolRecord : paAvdContainer
    {
        public paAvdHostPoolRecord(AzureResourceCreationParam creationParam) : base(creationParam)
        {
        }

        public override eEntityType EntityType => eEntityType.AvdHostPool;

        public override string Identity => $"{Convert.ToString(Properties["Name"].Value)} in {Convert.ToString(Properties["AzResourceGroup"].Value)}";

        /// <summary>
        /// The null-conditional reads give null when the property or its value is absent.
        /// </summary>
        public string ResourceGroupGuid => Properties["AvdResourceGroupGuid"]?.Value?.ToString();

        public string WorkspaceGuid => Properties["AvdWorkspaceGuid"]?.Value?.ToString();
    }
}
