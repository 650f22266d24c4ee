/*
 * Holds the virtual expert settings as auditable configuration. Default returns a new instance
 * with every switch on and the run-action behavior set to AskTheUser. The run-action choice is
 * stored as an int in DefaultBehaviorRunActionInt, and DefaultBehaviorRunAction casts to and from
 * the DefaultRunAction enum over it. DefaultBehaviorRunActionIntToType is named as the audit
 * translator for that int and turns it into the enum member's name. ObjectGuid, Type, ObjectPath
 * and sName return fixed identity values for this settings object.
 */
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Represents all the virtual expert configuration properties.
    /// </summary>
    public class VirtualExpertConfiguration : IConfigurationAuditElement
    {
        /// <summary>
        /// Builds a fresh object on each read, so callers can change it without altering later
        /// defaults. Setting DefaultBehaviorRunAction here stores AskTheUser's numeric value in
        /// DefaultBehaviorRunActionInt.
        /// </summary>
        public static VirtualExpertConfiguration Default
        {
            get
            {
                return new VirtualExpertConfiguration
                {
                    EnableVirtualExpert = true,
                    EnableContextualNavigation = true,
                    EnableRecommendationsToRunActions = true,
                    EnableRecommendationsForContextualNavigation = true,
                    DisplayProblemDescription = true,
                    EnableTagBasedRecommendAtions = true,
                    EnablePostNavigationHighlights = true,
                    DontDisplayHighlightsForUnstressedMetrics = true,
                    EnableFeedbackCollection = true,
                    DefaultBehaviorRunAction = DefaultRunAction.AskTheUser

                };
            }
        }



        [ConfigAttribute(AuditName = "Enable Virtual Expert")]
        public bool EnableVirtualExpert { get; set; }


        [ConfigAttribute(AuditName = "Enable contextual navigation")]
        public bool EnableContextualNavigation { get; set; }

        [ConfigAttribute(AuditName = "Enable recommendation to run actions")]
        public bool EnableRecommendationsToRunActions { get; set; }



        [ConfigAttribute(AuditName = "Enable recommendation for contextual navigation")]
        public bool EnableRecommendationsForContextualNavigation { get; set; }

        [ConfigAttribute(AuditName = "Display problem description")]
        public bool DisplayProblemDescription { get; set; }

        [ConfigAttribute(AuditName = "Enable tag based recommendations")]
        public bool EnableTagBasedRecommendAtions { get; set; }


        /// <summary>
        /// Enable post navigation highlights
        /// </summary>
        [ConfigAttribute(AuditName = "Enable Post Navigation Highlights")]
        public bool EnablePostNavigationHighlights { get; set; }

        [ConfigAttribute(AuditName = "Dont display highlights for unstressed metrics")]
        public bool DontDisplayHighlightsForUnstressedMetrics { get; set; }

        /// <summary>
        /// This switch sets IsShouldAudit to false, while the others give an AuditName instead.
        /// </summary>
        [ConfigAttribute(IsShouldAudit = false)]
        public bool EnableFeedbackCollection { get; set; }

        /// <summary>
        /// This int is the stored form of the run-action choice, and its attribute names
        /// DefaultBehaviorRunActionIntToType to translate it instead of showing a bare number.
        /// </summary>
        [ConfigAttribute(AuditValTranslator = typeof(DefaultBehaviorRunActionIntToType), AuditName = "Default behavior for double-clicking a cell that has a recommendation to run an action")]
        public int DefaultBehaviorRunActionInt { get; set; }

        public string ObjectType => "Settings";

        public DefaultRunAction DefaultBehaviorRunAction
        {
            get
            {
                try
                {
                    // The cast keeps any int, so a number with no named DefaultRunAction member is
                    // returned as that raw value.
                    return (DefaultRunAction)this.DefaultBehaviorRunActionInt;
                }
                catch
                {
                    return DefaultRunAction.AskTheUser;
                }

            }
            set
            {
                // Writes through to the int property, so the two properties always agree.
                this.DefaultBehaviorRunActionInt = (int)value;
            }
        }
        public string ObjectGuid => "8AC66148-5EBD-490C-A8C7-B715668C64E2"; //just an arbitrary guid since we really don't have one.
        public string Type => "Virtual Expert Settings";
        /// <summary>
        /// ObjectPath and sName are always empty for this settings object.
        /// </summary>
        public string ObjectPath => string.Empty;
        public string sName => string.Empty;


    }

    /// <summary>
    /// Named as the AuditValTranslator for DefaultBehaviorRunActionInt; the constructor passes the
    /// configuration on to the base translator.
    /// </summary>
    public class DefaultBehaviorRunActionIntToType : AuditValTranslator, IDefaultBehaviorRunActionIntToTypeTranslator
    {
        public DefaultBehaviorRunActionIntToType(IPublicConfiguration configuration) : base(configuration)
        {

        }

        /// <summary>
        /// A boxed value of another type fails the cast and is reported as DefaultDrillDown, which is not the
        /// same fallback as the property getter's AskTheUser.
        /// </summary>
        public override object GetVal(object val)
        {
            try
            {
                // Enum ToString gives the member name, or the number as text when no member has
                // that value.
                return ((DefaultRunAction)val).ToString();
            }
            catch
            {
                return DefaultRunAction.DefaultDrillDown.ToString();
            }
        }
    }
}
