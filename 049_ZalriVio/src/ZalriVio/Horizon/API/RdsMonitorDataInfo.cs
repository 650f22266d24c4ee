/*
 * Pairs a status string with an identifier for RDS monitor data.
 */
namespace ZalriVio.Horizon.API
{
    public class RdsMonitorDataInfo
    {
        #region Properties

        public string Status { get; set; }

        public string Id { get; set; }

        #endregion // Properties
    }
}
