/*
 * Holds a string-keyed map of per-session analytics alongside an HttpCallsStat object. Both fields
 * start as new empty instances, so readers see non-null values until a setter replaces them.
 */
using ObviNex.API.Model;
using System.Collections.Generic;

namespace ObviNex.API
{
    public class AnalyticsSnapshot
    {
        public AnalyticsSnapshot()
        {
        }

        private Dictionary<string, AnalyticsSessionDescriptor> _sessionsAnalytics = new Dictionary<string, AnalyticsSessionDescriptor>();
        public Dictionary<string, AnalyticsSessionDescriptor> SessionsAnalytics
        {
            get
            {
                return _sessionsAnalytics;
            }
            set
            {
                // Replaces the whole dictionary reference, and a null assigned here is what the
                // getter then returns.
                _sessionsAnalytics = value;
            }
        }

        private HttpCallsStat _sessionsAnalyticsStat = new HttpCallsStat();
        public HttpCallsStat SessionsAnalyticsStat
        {
            get
            {
                return _sessionsAnalyticsStat;
            }
            set
            {
                _sessionsAnalyticsStat = value;
            }
        }

    }
}
