/*
 * Turns the new and old values of an audited configuration element into audit output. Both
 * TranslateData overloads resolve the translator type named in the element's audit settings
 * through GetTranslator. With no translator, the new value is returned as its string and the old
 * value unchanged. GetTranslator first asks ServiceDirector for an instance. On ArgumentException
 * it constructs one and registers it.
 */
using log4net;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Core.Auditing;
using CalnoRix.Services;
using System;

namespace CalnoRix.ZalriVio.Client.Auditing
{
    public class AuditTranslator
    {
        private readonly IPublicConfiguration _publicConfiguration;
        private readonly ILog _logger = LogManager.GetLogger("AuditTranslator");

        public AuditTranslator(IPublicConfiguration publicConfiguration)
        {
            _publicConfiguration = publicConfiguration;
        }

        /// <summary>
        /// Null data yields null, but any exception, translator errors included, is logged and
        /// yields an empty string instead.
        /// </summary>
        public object TranslateData(ConfigurationElementInfo update)
        {
            try
            {
                if (update.Element.Data == null)
                    return null;

                var translator = GetTranslator(update.AuditSettings.Translator);
                if (translator != null)
                {
                    return translator.GetVal(update.Element.Data, update.InstanceOwner);
                }

                return update.Element.Data?.ToString();
            }
            catch (Exception ex)
            {
                _logger.Error($"Error while translating data from property: {update.Element?.Name}, data:{update.Element?.Data}", ex);
                return string.Empty;
            }
        }

        public object TranslateData(ConfigurationElementInfo update, object oldVal)
        {
            try
            {
                if (oldVal == null)
                    return null;

                var translator = GetTranslator(update.AuditSettings.Translator);
                if (translator != null)
                {
                    return translator.GetVal(oldVal, update.InstanceOwner);
                }

                return oldVal;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error while translating old data from property: {update.Element?.Name}, data:{oldVal}", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null for a null type or when construction fails. A registered service that is
        /// not an AuditValTranslator also comes back null through the as cast.
        /// </summary>
        public AuditValTranslator GetTranslator(Type type)
        {
            if (type == null)
                return null;

            try
            {
                return ServiceDirector.GetService(type) as AuditValTranslator;
            }
            catch (ArgumentException)
            {
                try
                {
                    // Types deriving from AuditValTranslatorWithConfig get the whole
                    // IPublicConfiguration as their constructor argument, and other types get only
                    // its PublicConfig. The type needs a one-argument constructor that accepts it.
                    object publicConfig = typeof(AuditValTranslatorWithConfig).IsAssignableFrom(type) ? (object)_publicConfiguration : _publicConfiguration.PublicConfig;
                    var translatorInstance = Activator.CreateInstance(type, publicConfig);
                    // Stores the new instance under its type so later lookups can return it
                    // instead of constructing it again.
                    ServiceDirector.SetService(type, translatorInstance);
                    return translatorInstance as AuditValTranslator;
                }
                catch (Exception ex)
                {
                    _logger.Error($"Failed to create instance for type {type} ", ex);
                    return null;
                }
            }
        }
    }
}
