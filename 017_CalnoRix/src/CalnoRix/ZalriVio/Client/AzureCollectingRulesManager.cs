/*
 * Defines two keyed configuration items for Azure collecting rules: a region named by Name and an
 * excluded resource-group path named by FolderPath. Each uses that one string as its key in GetKey
 * and copies only that string from another instance in SynchronizeChanges.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class AzureCollectingRulesRegion : IKeyedItem
    {
        private string m_Name;
        [ConfigAttribute(AuditName = "Name")]
        public string Name { get => m_Name; set => m_Name = value; }

        public AzureCollectingRulesRegion()
        {
        }

        public string GetKey()
        {
            return Name;
        }

        public void SynchronizeChanges(AzureCollectingRulesRegion copy)
        {
            Name = copy.Name;
        }
    }

    public class AzureCollectingRulesExcludedResourceGroupPath : IKeyedItem
    {
        private string m_FolderPath;
        [ConfigAttribute(AuditName = "Folder")]
        public string FolderPath { get => m_FolderPath; set => m_FolderPath = value; }

        public AzureCollectingRulesExcludedResourceGroupPath()
        {
        }

        public AzureCollectingRulesExcludedResourceGroupPath(string folderPath)
        {
            FolderPath = folderPath;
        }

        public string GetKey()
        {
            // The key is the folder path itself, so it stays null after the parameterless
            // constructor until FolderPath is set.
            return FolderPath;
        }

        public void SynchronizeChanges(AzureCollectingRulesExcludedResourceGroupPath copy)
        {
            FolderPath = copy.FolderPath;
        }
    }
}
