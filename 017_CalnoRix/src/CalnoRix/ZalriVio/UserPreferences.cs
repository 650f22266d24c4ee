/*
 * Holds per-user settings that are serialized to XML, with element names fixed by attributes and a
 * factory for the defaults.
 */
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio
{
    public class UserPreferences
    {
        public UserPreferences()
        {
        }

        [XmlElement("EventsRetentionPeriod")]
        public int EventsRetentionPeriod { get; set; }

        [XmlElement("AutoConnectInterval")]
        public int iAutoConnectInterval { get; set; }

        [XmlElement("DefaultSiteId")]
        public string DefaultSiteId { get; set; }

        /// <summary>
        /// Each access returns a new instance with DefaultSiteId left null.
        /// </summary>
        public static UserPreferences Default => new UserPreferences
        {
            iAutoConnectInterval = 5,
            EventsRetentionPeriod = 60
        };
    }
}
