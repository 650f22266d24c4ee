namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Events that happen across the system for a monitored incidents record
    /// and starts or stops notification and audible alerts across the client
    /// </summary>
    public interface IAlertsDispatcher
    {
        #region Methods

        /// <summary>
        /// Incident state have changed to started
        /// </summary>
        /// <param name="e">the event object containing info about the incident</param>
        void IncidentStarted(IncidentsEventArgs e);

        /// <summary>
        /// Incident state have changed to ended
        /// </summary>
        /// <param name="e">the event object containing info about the incident</param>
        void IncidentEnded(IncidentsEventArgs e);

        /// <summary>
        /// Periodic keep-alive for an incident that is still running, so its alerts stay active
        /// between Started and Ended.
        /// </summary>
        void IncidentNotifyIsAlive(IncidentsEventArgs e);
        #endregion
    }
}
