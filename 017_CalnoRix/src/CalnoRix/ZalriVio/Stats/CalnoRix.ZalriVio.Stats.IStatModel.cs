using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Stats
{
    /// <summary>
    /// A source of statistics that writes into JSON for both full and delta reports. Group tells
    /// the store which saved JSON a report overwrites.
    /// </summary>
    public interface IStatModel
    {
        string Module { get; }
        string GetStatString();
        /// <summary>
        /// Should the DB collect this
        /// </summary>
        bool Enable { get; }

        /// <summary>
        /// From what level should the DB collect this
        /// </summary>
        LogLevel Level { get; }

        /// <summary>
        /// An identifier used to determine whether to overwrite the json saved to DB
        /// </summary>
        /// <remarks>
        /// Throughout the life time of a client, a user can add agents, SBAs, applications, etc.
        /// These will be reported in full in the full report message, but changes will reported in a delta.
        /// </remarks>
        int Group { get; }

        /// <summary>
        /// Called by the CommSrv when sending "Full" json to the DB
        /// </summary>
        /// <param name="json">Should be sent by the caller</param>
        JObject FillJson(JObject json);

        /// <summary>
        /// Called by the CommSrv when sending "Delta" json to the DB
        /// </summary>
        /// <param name="json">Should be sent by the caller</param>
        void FillStatsJson(JObject json);
    }
}
