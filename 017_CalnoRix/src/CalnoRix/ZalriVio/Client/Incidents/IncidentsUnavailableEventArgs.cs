/*
 * Event data describing a failed incident service call. The exception and the service descriptor
 * are fixed when the object is built, and the remaining properties are settable.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class IncidentsUnavailableEventArgs : EventArgs
    {
    public IncidentsUnavailableEventArgs(CalnoRix.Configuration.Exceptions.ServiceUnavailableException exp, IncidentServiceDescriptor instance)
    {
      ExceptionDetails = exp;
      Descriptor = instance;
    }

    public CalnoRix.Configuration.Exceptions.ServiceUnavailableException ExceptionDetails { get; private set; }
    public IncidentServiceDescriptor Descriptor { get; private set; }
    /// <summary>
    /// This is the only flag a handler can set, and it defaults to false.
    /// </summary>
    public bool TryAgain { get; set; }
    public DateTime InvocationTime { get; set; }
    public int EnvelopSize { get; set; }
    public DateTime FailureTime { get; set; }
    public string FailedMethod { get; set; }
  }

}
