/*
 * A plain, settable record that ties an entity to its channel, identity and organization keys, an
 * events-command-fields string and the names of its tables.
 */
#region Imports

using System.Collections.ObjectModel;

#endregion Imports

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class InputTableMappingForEntity
    {
        #region Constructors

        public InputTableMappingForEntity()
        {
        }

        #endregion Constructors

        #region Public Properties

        public string ChannelKey { get; set; }

        public string Entity { get; set; }

        public string EventsCommandFields { get; set; }

        public string IdentityKey { get; set; }

        public string OrganizationKey { get; set; }

        /// <summary>
        /// No initializer, so it is null until assigned, unlike InputTableInfo.Columns.
        /// </summary>
        public Collection<string> Tables { get; set; }

        #endregion Public Properties
    }
}
