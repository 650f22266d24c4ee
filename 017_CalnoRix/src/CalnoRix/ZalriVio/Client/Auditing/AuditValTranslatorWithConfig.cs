/*
 * Gives audit value translators typed access to a public configuration, passed to the base
 * constructor and read back through the base's _config.
 */
namespace CalnoRix.ZalriVio.Client.Auditing
{
    public abstract class AuditValTranslatorWithConfig : CalnoRix.Core.Auditing.AuditValTranslator
    {
        public AuditValTranslatorWithConfig(CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration publicConfiguration) : base(
            publicConfiguration
        ) { }
        /// <summary>
        /// The explicit cast throws InvalidCastException if _config does not implement
        /// IPublicConfiguration.
        /// </summary>
        protected CalnoRix.ZalriVio.Client.PublicConfiguration PublicConfiguration=>((CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration) _config).PublicConfig;
    }
}
