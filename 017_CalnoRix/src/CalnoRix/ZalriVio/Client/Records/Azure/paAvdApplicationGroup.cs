/*
 * Represents an application group record that names itself by its name and resource group and
 * exposes linking GUIDs. It also holds an object reference to its workspace, which the caller
 * sets.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public sealed class paAvdApplicationGroup : paAvdContainer
    {
        public paAvdApplicationGroup(AzureResourceCreationParam creationParam) : base(creationParam)
        {
        }

        public override eEntityType EntityType => eEntityType.AvdAppGroup;

        public paAvdWorkspace AvdWorkspace { get; private set; }

        /// <summary>
        /// This only stores the reference and does not touch WorkspaceGuid, which is read from the
        /// properties separately; passing null clears the reference.
        /// </summary>
        public void AssociateToWorkspace(paAvdWorkspace avdWorkspace)
        {
            AvdWorkspace = avdWorkspace;
        }

        public override string Identity => $"{Convert.ToString(Properties["Name"].Value)} in {Convert.ToString(Properties["AzResourceGroup"].Value)}";


        public string ResourceGroupGuid => Properties["AvdResourceGroupGuid"]?.Value?.ToString();

        public string WorkspaceGuid => Properties["AvdWorkspaceGuid"]?.Value?.ToString();

        public string HostPoolGuid => Properties["AvdHostPoolGuid"]?.Value?.ToString();
    }
}
