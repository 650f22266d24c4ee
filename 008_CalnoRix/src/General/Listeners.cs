            /*
             * Turns trace events into .NET events instead of written text. EventNotifier is added
             * to a TraceSource's listener collection, and each TraceEvent call, formatted or not,
             * is packed into a read-only TraceEventEventArgs and raised through evntEventOccured.
             * Write and WriteLine do nothing, so the listener itself produces no output.
             */
            using System;
            using System.Security.Permissions;
            
            namespace CalnoRix.General
            {
                public class EventNotifier : System.Diagnostics.TraceListener
                {
                    /// <summary>
                    /// Subscribers receive each TraceEvent that reaches this listener, with the
                    /// notifier as sender.
                    /// </summary>
                    public event TraceEventEventHandler evntEventOccured;
                    object lock1 = new Object();
                    /// <summary>
                    /// Initializes a new instance of the <see cref="EventNotifier"/> class.
                    /// </summary>
                    public EventNotifier() : base()
                    {
                    }
                    /// <summary>
                    /// Raises the event only when at least one handler is attached; handlers run
                    /// synchronously on the thread that traced.
                    /// </summary>
                    private void OnTraceEvent(TraceEventEventArgs e)
                    {
                        if (evntEventOccured != null)
                        {
                            evntEventOccured(this, e);
                        }
                    }
                    /// <summary>
                    /// Plain text writes are discarded; this listener reports only through
                    /// evntEventOccured.
                    /// </summary>
                    public override void Write(string message)
                    { 
                    }
            
                    public override void WriteLine(string message)
                    { 
                    }
                    public override void TraceEvent(System.Diagnostics.TraceEventCache eventCache, string source,
                                             System.Diagnostics.TraceEventType eventType, int id, string message)
                    {   
                        // The base implementation writes header, message and footer through the
                        // empty Write and WriteLine overrides, so this call produces no output
                        // before the event is raised.
                        base.TraceEvent(eventCache, source, eventType, id, message);
                        TraceEventEventArgs oE = new TraceEventEventArgs(eventCache, source, eventType, id, message);
                        OnTraceEvent(oE);
                    }
            
                    public override void TraceEvent(System.Diagnostics.TraceEventCache eventCache, string source,
                                              System.Diagnostics.TraceEventType eventType, int id, string format, params object[] args)
                    {
                        // Formats first, e.g. format "x={0}" with args {5} becomes "x=5", then
                        // goes through the message overload, so subscribers get finished text from
                        // both overloads.
                        TraceEvent(eventCache, source, eventType, id, String.Format(format, args));
                    }
                }
            
                /// <summary>
                /// Provides data for a <see cref="TraceListener.TraceEvent"/>. 
                /// </summary>
                public class TraceEventEventArgs : EventArgs
                {
                    string _Source;
                    System.Diagnostics.TraceEventCache _EventCache;
                    System.Diagnostics.TraceEventType _Type;
                    int _EventId;
                    string _Message;
                    /// <summary>
                    /// Internal constructor, so only this assembly creates these args; the fields
                    /// are set once here and are exposed through getters only.
                    /// </summary>
                    internal TraceEventEventArgs(System.Diagnostics.TraceEventCache evntCache,
                                                 string source, System.Diagnostics.TraceEventType type, int eventid, string message)
                    {
                        _EventCache = evntCache;
                        _Type = type;
                        _EventId = eventid;
                        _Message = message;
                        _Source = source;
                    }
                    public string Source
                    {
                        get { return _Source; }
                    }
                    public System.Diagnostics.TraceEventCache EventCache
                    {
                        get { return _EventCache; }
                    }
                    public System.Diagnostics.TraceEventType Type
                    {
                        get { return _Type; }
                    }
                    public int EventId
                    {
                        get { return _EventId; }
                    }
                    public string Message
                    {
                        get { return _Message; }
                    }
                }
            }
