/*
 * Exposes the concrete public configuration to derived audit translators by casting the
 * configuration object held by the base translator back to the interface passed in at
 * construction.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client.Auditing
{
    public abstract class AuditValTranslatorWithConfig : AuditValTranslator
    {
        #region Constructors
        public AuditValTranslatorWithConfig(IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads the configuration on each access, and the cast throws if _config holds something
        /// other than an IPublicConfiguration.
        /// </summary>
        protected PublicConfiguration PublicConfiguration => ((IPublicConfiguration)_config).PublicConfig;
        #endregion
    }
}
