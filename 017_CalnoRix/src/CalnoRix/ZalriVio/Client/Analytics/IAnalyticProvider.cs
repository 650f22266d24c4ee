using System;
using Calnorix.ZalriVio.Analytic;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client.Analytics
{
    /// <summary>
    /// Handles analytics
    /// </summary>
    public interface IAnalyticProvider : ICloudServicesConsumer
    {
        /// <summary>
        /// Raised when google analytics service is found
        /// </summary>
        event EventHandler GoogleAnalyticsServiceFoundedEvent;

        /// <summary>
        /// Analytic service
        /// </summary>
        IAnalyticService Service { get; }

        /// <summary>
        /// Fills <paramref name="data"/> with session data
        /// </summary>
        void FillSessionData(AnalyticData data);

        /// <summary>
        /// Sends analytic report
        /// </summary>
        void SendReport(AnalyticData data);
    }
}
