using System;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers
{
    /// <summary>
    /// The exception that is thrown when a property writer is given arguments it cannot write.
    /// </summary>
    [Serializable]
    public class IncidentPropertyWriterException : Exception
    {
        public IncidentPropertyWriterException() { }
        public IncidentPropertyWriterException(string message) : base(message) { }
    }
}
