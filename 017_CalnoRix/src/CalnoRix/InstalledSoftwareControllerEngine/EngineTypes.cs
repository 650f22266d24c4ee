/*
 * Shapes for a software inventory merged across providers. SoftwaresResults maps a string key to
 * an EngineSoftwareInfo and keeps per-provider errors apart from the software entries. Each
 * EngineSoftwareInfo holds one InstalledSoftwareInfo per provider, plus flags saying whether each
 * field matches across those providers.
 */
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.InstalledSoftwareControllerShared;
using Dashboards.Shared;

namespace CalnoRix.InstalledSoftwareControllerEngine
{
    public class EngineSoftwareInfo
    {
        public EngineSoftwareInfo()
        {
            Instances = new Dictionary<ProviderDescriptor, InstalledSoftwareInfo>();
            // Every flag starts true, so a software seen on a single provider counts as identical
            // in all fields until a flag is set false.
            IsModifyStringIdentical = IsPublisherIdentical = IsUninstallStringIdentical = IsLocationIdentical =
                IsSourceIdentical = IsSizeIdentical = IsInstalledOnIdentical = IsVersionIdentical = true;
        }

        /// <summary>
        /// Holds one entry per provider descriptor; calling Add twice with the same descriptor
        /// throws.
        /// </summary>
        public Dictionary<ProviderDescriptor, InstalledSoftwareInfo> Instances { get; set; }
        public string UniqueName { get; set; }

        public bool IsVersionIdentical { get; set; }
        public bool IsInstalledOnIdentical { get; set; }
        public bool IsSizeIdentical { get; set; }
        public bool IsSourceIdentical { get; set; }
        public bool IsLocationIdentical { get; set; }
        public bool IsUninstallStringIdentical { get; set; }
        public bool IsModifyStringIdentical { get; set; }
        public bool IsPublisherIdentical { get; set; }
    }


	public class SoftwaresResults {
		public SoftwaresResults() {
			Softwares = new Dictionary<string, EngineSoftwareInfo>();
			Errors = new Dictionary<ProviderDescriptor, ActionResultValue>();
		}

		public Dictionary<string, EngineSoftwareInfo> Softwares { get; set; }

		/// <summary>
		/// Errors are kept by provider, so a failed provider has no entry in Softwares.
		/// </summary>
		public Dictionary<ProviderDescriptor, ActionResultValue> Errors { get; set; }
	}
}
