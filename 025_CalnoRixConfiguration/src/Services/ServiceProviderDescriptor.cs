/*
 * Describes one configuration service endpoint and turns it into a working IConfigurationService
 * client. CreateService first offers the descriptor to a registered IConfigurationFactory, and
 * builds a client from ServiceType only when no factory is found or the factory returns null. Two
 * read-only properties derive display text from the same state: a label for the service type and a
 * server name parsed from Address. Proxy is excluded from XML serialization, so a deserialized
 * descriptor carries no proxy.
 */
using System;
using System.Net;
using System.Xml.Serialization;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Wcf;
using CalnoRix.Services;

namespace CalnoRix.Configuration.Services
{
    public class ServiceProviderDescriptor
    {
        public ServiceProviderDescriptor()
        {
        }

        public String Address
        {
            get { return address; }
            set { address = value; }
        }

        public ConfigurationServiceType ServiceType
        {
            get { return serviceType; }
            set { serviceType = value; }
        }

        /// <summary>
        /// XmlSerializer cannot serialize an interface-typed member such as IWebProxy, so this
        /// property is skipped when the descriptor is written or read as XML.
        /// </summary>
        [XmlIgnore]
        public IWebProxy Proxy
        {
            get { return proxy; }
            set { proxy = value; }
        }

        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public bool UseJwtAuth
        {
            get { return useJwtAuth; }
            set { useJwtAuth = value; }
        }

        /// <summary>
        /// A registered factory takes precedence over the built-in client types.
        /// </summary>
        public virtual IConfigurationService CreateService()
        {
            var factory = ServiceDirector.TryGetService<IConfigurationFactory>(null);
            if (factory != null)
            {
                var configurationService = factory.CreateService(this);
                // A null from the factory falls through to the switch below instead of being
                // returned.
                if (configurationService != null)
                    return configurationService;
            }

            switch (ServiceType)
            {
                case ConfigurationServiceType.Offline:
                    return new OfflineConfigurationService();
                case ConfigurationServiceType.WCF:
                    return new ConfigurationWCFClient(Address, ConfigurationWCFService.DefaultHTTPBinding);
                case ConfigurationServiceType.WS:
                    return new ConfigurationWSClient(Address);
                case ConfigurationServiceType.Direct:
                    // The Address is passed through unchanged, and the partition suffix and
                    // instance name are fixed here.
                    return new ConfigurationLDSServiceProvider(Address)
                        {PartitionSuffix = "o=calnorix", LDSInstanceName = "cuconfig"};
                default:
                    // Unlike ConfigurationTypeString, an unrecognized type is an error here rather
                    // than a placeholder.
                    throw new Exception("Unknown service type");
            }
        }


        public String ConfigurationTypeString
        {
            get
            {
                switch (ServiceType)
                {
                    case ConfigurationServiceType.Offline:
                        return "Offline Configuration";
                    case ConfigurationServiceType.WCF:
                        return "Local Configuration Service";
                    case ConfigurationServiceType.WS:
                        return "Cloud Services";
                    case ConfigurationServiceType.Direct:
                        return "LDAP";
                    default:
                        // Unrecognized types get a placeholder so display code never throws.
                        return "N/A";
                }
            }
        }

        public String ConfigurationServerName
        {
            get
            {
                String result = "";
                int index = 0;
                // Any exception is swallowed. A null Address returns "" for WCF or WS but null for
                // Direct, because result is assigned before IndexOf throws.
                try
                {
                    switch (ServiceType)
                    {
                        case ConfigurationServiceType.Offline:
                            break;
                        case ConfigurationServiceType.WCF:
                        case ConfigurationServiceType.WS:
                            index = Address.IndexOf("://");
                            // Requires at least one character before "://". An address without a
                            // scheme yields an empty string.
                            if (index > 0)
                            {
                                var parts = Address.Substring(index + 3).Split(new char[] {'\\', '/'},
                                    StringSplitOptions.RemoveEmptyEntries);
                                if (parts != null && parts.Length > 0)
                                    result = parts[0];
                            }
                            break;
                        case ConfigurationServiceType.Direct:
                            result = Address;
                            index = result.IndexOf(':');
                            if (index > 0)
                                result = result.Substring(0, index);
                            break;
                    }
                }
                catch (Exception)
                {
                }

                return result;
            }
        }

        /// <summary>
        /// Each read builds a new Direct descriptor with priority 1, so callers may modify it
        /// without affecting later reads.
        /// </summary>
        public static ServiceProviderDescriptor LabDirectService
        {
            get
            {
                return new ServiceProviderDescriptor()
                {
                    ServiceType = ConfigurationServiceType.Direct, Address = "10.1.1.146:389", Priority = 1
                };
            }
        }

        private String address;
        private ConfigurationServiceType serviceType;
        private IWebProxy proxy;
        private int priority;
        private bool useJwtAuth;
    }
}
