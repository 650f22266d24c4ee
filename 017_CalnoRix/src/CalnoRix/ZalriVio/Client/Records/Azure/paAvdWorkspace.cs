/*
 * Represents a workspace record identified by its name and resource group, with the GUID of its
 * resource group; application groups point to it through AssociateToWorkspace.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public sealed class paAvdWorkspace : paAvdContainer
    {
        public paAvdWorkspace(AzureResourceCreationParam creationParam) : base(creationParam)
        {
        }

        public override eEntityType EntityType => eEntityType.AvdWorkspace;

        /// <summary>
        /// For Name "ws1" and AzResourceGroup "rg1", this gives "ws1 in rg1".
        /// </summary>
        public override string Identity => $"{Convert.ToString(Properties["Name"].Value)} in {Convert.ToString(Properties["AzResourceGroup"].Value)}";

        public string ResourceGroupGuid => Properties["AvdResourceGroupGuid"]?.Value?.ToString();
    }
}
