using System;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    /// <summary>
    /// One pod of the federation: its id, name, site, whether it is the local pod, and its endpoints.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:vdi")]
    public partial class PodInfo : DynamicData
    {
        private PodId idField;

        private string displayNameField;

        private SiteId siteField;

        private bool localPodField;

        private PodEndpointId[] endpointsField;

        [XmlElement(Order = 0)]
        public PodId id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
                RaisePropertyChanged("id");
            }
        }

        [XmlElement(Order = 1)]
        public string displayName
        {
            get
            {
                return displayNameField;
            }
            set
            {
                displayNameField = value;
                RaisePropertyChanged("displayName");
            }
        }

        [XmlElement(Order = 2)]
        public SiteId site
        {
            get
            {
                return siteField;
            }
            set
            {
                siteField = value;
                RaisePropertyChanged("site");
            }
        }

        [XmlElement(Order = 3)]
        public bool localPod
        {
            get
            {
                return localPodField;
            }
            set
            {
                localPodField = value;
                RaisePropertyChanged("localPod");
            }
        }

        [XmlElement("endpoints", Order = 4)]
        public PodEndpointId[] endpoints
        {
            get
            {
                return endpointsField;
            }
            set
            {
                endpointsField = value;
                RaisePropertyChanged("endpoints");
            }
        }
    }
}
