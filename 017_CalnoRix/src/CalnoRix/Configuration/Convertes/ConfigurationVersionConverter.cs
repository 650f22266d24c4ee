/*
 * Defines the shared base for configuration upgrade steps, each of which works on the public and
 * the private configuration through the interfaces it is given. A subclass decides through the two
 * CanConvert overloads whether a configuration needs it, and does the work in DoPublicConversion
 * and DoPrivateConversion. Callers run that work through ConvertPublicConfiguration or
 * ConvertPrivateConfiguration, which log any exception instead of rethrowing it. The protected
 * helpers look elements up in the ConfigurationMap given to the constructor, or rebuild an object
 * from a ConfigurationElement.
 */
using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.Configuration.Convertes
{
    public abstract class ConfigurationVersionConverter
    {
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger("CalnoRix.Configuration.Convertes.ConfigurationVersionConverter");

        /// <summary>
        /// The public configuration version value after the last upgrade step.
        /// </summary>
        public const int CurrentPublicVersion = 11;

        private readonly IPublicConfiguration _publicConfiguration;
        private readonly IPrivateConfiguration _privateConfiguration;
        private readonly ConfigurationMap _configurationMap;

        protected ConfigurationVersionConverter(IPublicConfiguration publicConfiguration, IPrivateConfiguration privateConfiguration, ConfigurationMap configurationMap)
        {
            _publicConfiguration = publicConfiguration;
            _privateConfiguration = privateConfiguration;
            _configurationMap = configurationMap;
        }

        /// <summary>
        /// Read through the interface on every access rather than stored at construction, so a
        /// later replacement of PrivateConfig is seen.
        /// </summary>
        public PrivateConfigMngr PrivateConfiguration
        {
            get { return _privateConfiguration.PrivateConfig; }
        }

        public PublicConfiguration PublicConfiguration
        {
            get { return _publicConfiguration.PublicConfig; }
        }

        public abstract bool CanConvert(PublicConfiguration config);
        public abstract bool CanConvert(PrivateConfigMngr config);
        public abstract string GetDescription();
        protected abstract void DoPrivateConversion();
        protected abstract void DoPublicConversion();

        /// <summary>
        /// An exception from DoPublicConversion is logged and swallowed, so the caller carries on
        /// and cannot tell from this call that the step failed.
        /// </summary>
        public void ConvertPublicConfiguration()
        {
            try
            {
                DoPublicConversion();
            }
            catch (Exception err)
            {
                log.Error("Error occurred while converting public configuration", err);
            }
        }

        public void ConvertPrivateConfiguration()
        {
            try
            {
                DoPrivateConversion();
            }
            catch (Exception err)
            {
                log.Error("Error occurred while converting private configuration", err);
            }
        }

        /// <summary>
        /// Returns whatever the map finds for the object, which may be null.
        /// </summary>
        protected ConfigurationElementInfo GetConfigurationElementInfo(object element)
        {
            return _configurationMap.FindElementByObject(element);
        }

        protected ConfigurationElement GetConfigurationElement(object element)
        {
            var elementInfo = _configurationMap.FindElementByObject(element);
            return elementInfo == null ? null : elementInfo.Element;
        }

        /// <summary>
        /// Returns null if the element, its Children or their Items is null; otherwise the lookup
        /// result comes from the Children indexer.
        /// </summary>
        protected ConfigurationElement GetElementChild(ConfigurationElement el, string childKey)
        {
            if (el == null || el.Children == null || el.Children.Items == null)
                return null;

            return el.Children[childKey];
        }

        /// <summary>
        /// A fresh ConfigurationMap is passed, so the created instance is not recorded in this
        /// converter's map. The element's Version is read before the call, so a null element throws
        /// NullReferenceException.
        /// </summary>
        protected object CreateInstanceFromElement(ConfigurationElement oldCounterCollection)
        {
            return ConfigManager.CreateInstance(typeof (object), oldCounterCollection, new ConfigurationMap(),
                                                new CreateElementArguments(oldCounterCollection.Version, oldCounterCollection.Name));
        }


    }
}
