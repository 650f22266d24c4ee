/*
 * Two IResourceDataProvider implementations expose a resource name and a stream: one delegates
 * both to an AgentManagerResource it creates in its constructor, the other opens an embedded
 * manifest resource by the name it was given.
 */
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using paClient.Core.Artifactory;

namespace CalnoRix.ZalriVio.Client
{
    public class AgentManagerResourceDataProvider :
        IResourceDataProvider
    {
        private readonly AgentManagerResource agentManagerResource;

        public AgentManagerResourceDataProvider()
        {
            agentManagerResource = new AgentManagerResource();
        }

        public string ResourceName => agentManagerResource.ResourceName;

        public Stream GetStream()
        {
            return agentManagerResource.GetData();
        }
    }

    public class AgentResourceDataProvider :
        IResourceDataProvider
    {
        private readonly string resourceName;

        public AgentResourceDataProvider(string resourceName)
        {
            this.resourceName = resourceName;
        }

        public string ResourceName => resourceName;

        public Stream GetStream()
        {
            // GetType() is the runtime type, so a subclass declared in another assembly searches
            // that assembly; the framework returns null when no resource has this name.
            return GetType().Assembly.GetManifestResourceStream(resourceName);
        }
    }
}
