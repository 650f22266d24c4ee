/*
 * Pairs two collection configurations, one for tags and one for directories, so each can carry its
 * own interval. Both are set only by the constructor through private setters, and nothing rejects
 * null, so either may be null.
 */
namespace AwsCollector.Models
{
    public class AWSWorkspacesCollectorProviderConfig
    {
        public AWSWorkspacesCollectorProviderConfig(AWSWorkspacesCollectorConfiguration tagsCollectionConfiguration,
            AWSWorkspacesCollectorConfiguration directoriesCollectionConfiguration)
        {
            TagsCollectionConfiguration = tagsCollectionConfiguration;
            DirectoriesCollectionConfiguration = directoriesCollectionConfiguration;
        }

        public AWSWorkspacesCollectorConfiguration TagsCollectionConfiguration { get; private set; }
        public AWSWorkspacesCollectorConfiguration DirectoriesCollectionConfiguration { get; private set; }
    }
}
