/*
 * Models a resource that belongs to a host, linked either to a host record or, failing that, to a
 * fallback host container. Parent resolves to the host's parent, then the fallback container, then
 * the hypervisor, and sFolderPath is read from Parent's path. Associating a non-null host clears
 * the fallback link.
 */
using log4net;
using CalnoRix.ZalriVio.Infrastructure;
using System;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paHostResourceRecord : paHypervisorResourceRecord
    {
        private paHostRecord mHost;
        private paHypervisorHostContainter mFallbackContainer;

        public paHostResourceRecord(HypervisorResourceCreationParam p) : base(p)
        {
           if(p.HierarchalAssociation is paHostRecord hostRecodData)
            {
                AssociateToHost(hostRecodData);
            }
            else
            {
                // The as cast leaves FallbackContainer null when the association is neither a host
                // record nor a host container, so Parent then falls back to the hypervisor.
                FallbackContainer = p.HierarchalAssociation as paHypervisorHostContainter;
            }
        }

        public static string VSAN_SUFFIX = "\\vsan";

        public paHostRecord Host
        {
            get
            {
                return mHost;
            }
            internal set
            {
                mHost = value;
            }
        }

        public paHypervisorHostContainter FallbackContainer
        {
            get
            {
                return mFallbackContainer;
            }
            internal set
            {
                mFallbackContainer = value;
            }
        }

        public override eEntityType EntityType
        {
            get
            {
                // Returns the enum's default (zero) value.
                return new eEntityType();
            }
        }

        public override string Identity
        {
            get
            {
                return string.Empty; // same as parent we don't have unique hardwareuuid across different paServers
            }
        }

        public override string sFolderPath
        {
            get
            {
                // The getter ignores the value stored by the setter and always derives the path
                // from Parent.
                return Parent.Path;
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
                if (Host != null)
                    return Host.Parent;

                // Both operands are cast to paFolderRecord so ?? has one type; the hypervisor is
                // used only when the fallback container is null.
                return (paFolderRecord)FallbackContainer ?? (paFolderRecord)Hypervisor;
            }
        }
        public virtual void AssociateToHost(paHostRecord host)
        {
            Host = host;
            // Passing null clears Host but keeps any existing fallback container.
            if(host != null)
                FallbackContainer = null;  //once we connect to host want to detach him from vcenter
        }

        protected bool isVsanRealted( string propName)
        {
            object property = GetPropertyValue(propName);
            bool isVsan = false;
            // Only a boxed bool counts; null, string or numeric values give false, so only a
            // stored true returns true.
            if (property != null)
            {
                // Convert the property to a boolean
                if (property is bool)
                {
                    isVsan = Convert.ToBoolean(property);
                }
            }
            return isVsan;
        }
    }
}
