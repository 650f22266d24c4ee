/*
 * Wraps a collection interval set by the constructor, and the private setter keeps outside code
 * from changing it.
 */
using System;

namespace AwsCollector.Models
{
    public class AWSWorkspacesCollectorConfiguration
    {
        public AWSWorkspacesCollectorConfiguration(TimeSpan collectionInterval)
        {
            CollectionInterval = collectionInterval;
        }

        public TimeSpan CollectionInterval { get; private set; }
    }
}
