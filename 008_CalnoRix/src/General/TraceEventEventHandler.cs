namespace CalnoRix.General
{
    /// <summary>
    /// Handles a trace event that an EventNotifier listener passes on.
    /// </summary>
    public delegate void TraceEventEventHandler(object sender, TraceEventEventArgs e);
}
