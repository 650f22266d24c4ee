/*
 * Base record for resources that sit on a hypervisor host, such as virtual machines. At
 * construction the hierarchical association is inspected. A host record is attached through the
 * virtual AssociateToHost; otherwise the association is kept as a fallback container. Parent then
 * resolves to the host's parent, else the fallback container, else the hypervisor, and sFolderPath
 * reads that parent's path.
 */
using System;
using CalnoRix.ZalriVio.ConfigurationModels.ExtensionsConfiguration.Hypervisor;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.hypervisorConfigurationHandler;
using CalnoRix.ZalriVio.AWS.Configuration;
using CalnoRix.ZalriVio.Azure.Configuration;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public partial class paHostResourceRecord : paHypervisorResourceRecord
    {
        /// <summary>
        /// Assigned in the static constructor to the text backslash followed by vsan.
        /// </summary>
        public static readonly string VSAN_SUFFIX;
        private paHostRecord _associatedHost;
        private paHypervisorHostContainter _fallbackParent;

        public paHostResourceRecord(HypervisorResourceCreationParam p) : base(p)
        {
            // Because AssociateToHost is virtual, a derived class's override runs here, before
            // that derived class's own constructor body has run.
            paHostRecord host = p.HierarchalAssociation as paHostRecord;
            if (host != null)
            {
                AssociateToHost(host);
            }
            else
            {
                // The as-cast leaves FallbackContainer null when the association is neither a host
                // nor a host container.
                this.FallbackContainer = p.HierarchalAssociation as paHypervisorHostContainter;
            }
        }

        public Records.paHostRecord Host
        {
            get { return _associatedHost; }
            internal set { _associatedHost = value; }
        }

        public paHypervisorHostContainter FallbackContainer
        {
            get { return _fallbackParent; }
            internal set { _fallbackParent = value; }
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.VMHost; }
        }

        public override string Identity
        {
            get
            {
                return string.Empty;
            }
        }


        public override string sFolderPath
        {
            get
            {
                // Needs Parent to resolve to a non-null folder, because its Path is read directly.
                return this.Parent.Path;
            }
            set
            {
                base.sFolderPath = value;
            }
        }

        public paFolderRecord Parent
        {
            get
            {
                if (this.Host != null)
                {
                    return this.Host.Parent;
                }
                // Example: with no host and no fallback container, the hypervisor record becomes
                // the parent.
                return FallbackContainer ?? this.Hypervisor;
            }
        }

        /// <summary>
        /// A non-null host clears the fallback container so that Parent follows the host; a null
        /// host keeps the fallback as it is.
        /// </summary>
        public virtual void AssociateToHost(paHostRecord host)
        {
            Host = host;
            if (host != null)
            {
                FallbackContainer = null;
            }
        }

        static paHostResourceRecord()
        {
            VSAN_SUFFIX = "\\vsan";
        }

        /// <summary>
        /// Returns true only when the property holds a boxed bool that is true; a missing value or
        /// a value of any other type gives false.
        /// </summary>
        protected bool isVsanRealted(string propName)
        {
            var isAdapterVsanValue = GetProperty(propName);
            bool result = false;
            if (isAdapterVsanValue != null && isAdapterVsanValue is bool)
            {
                result = Convert.ToBoolean(isAdapterVsanValue);
            }

            return result;
        }
    }
}
