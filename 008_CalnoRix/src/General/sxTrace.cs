            using System;
            using System.Windows.Forms;
            using System.Diagnostics;
            using System.Collections.Generic;
            using log4net;
            using System.Security.Cryptography;
            using System.ServiceModel.Channels;
            using System.ServiceModel;
            using log4net.ObjectRenderer;
            
            
            namespace CalnoRix.General
            {
                /// <summary>
                /// This class handles tracing/logging for the application
                /// </summary>
                public class sxTrace
                {
                    #region MEMBERS
                    #region unexposed
                    /// <summary>
                    /// This is the default tracer; its level is exposed via eLevel
                    /// </summary>
                    private static TraceSource _Tracer;
                    /// <summary>
                    /// We create a generic listener to provide one listener that will notify
                    /// other parties of events
                    /// </summary>
                    private static TraceListener _Listener;
                    /// <summary>
                    /// Thid is the default source. Used if no source was specified
                    /// </summary>
                    private static String _DefaultSource;
                    /// <summary>
                    /// This is a thread-safe lookup of Source to TraceSource
                    /// </summary>
                    private static Dictionary<String, TraceSource> _Tracers;
                    /// <summary>
                    /// Thew lock for locking Source tracking to enable thread safety
                    /// </summary>
                    private static Object _TracersLock;
                    #endregion unexposed
                    #endregion MEMBERS
            
                    #region CONSTRUCTORS
                    /// <summary>
                    /// Static constructor configures the tracer to support Error level by default.
                    /// </summary>
                    static sxTrace()
                    {
                        // The default source name is the product name, and the same string names
                        // the default TraceSource, so a lookup with no source lands on that
                        // tracer.
                        _DefaultSource = Application.ProductName;
                        // The lock must exist before anything calls EnsureTracer or AddListener,
                        // because both take it.
                        _TracersLock = new object();
                        // we register our default (autosource), this has to come first as it is default
                        _Tracers = new Dictionary<string, TraceSource>();
                        _Tracer = new TraceSource(Application.ProductName);
                        // Registered first so that every later source can copy its switch and
                        // listeners in EnsureTracer.
                        _Tracers.Add(_DefaultSource, _Tracer);
            
                        // We set the switch to Error level
                        var switcho = new SourceSwitch("oSwitch", "Error");
                        // The switch starts at Error, so only Critical and Error events pass until
                        // eLevel is changed.
                        _Tracer.Switch = switcho;
            
                        // We add notifier listener (exposed via events)
                        _Listener = new EventNotifier();
                        // The notifier must be on the default tracer before other sources are
                        // created, because they copy this listener collection.
                        _Tracer.Listeners.Add(_Listener);
                        _Listener.Name = @"Notifier";
                    }
            
                    /// <summary>
                    /// Returns the tracer for the source, creating one with the default settings if needed
                    /// </summary>
                    static TraceSource EnsureTracer(String sSource)
                    {
                        TraceSource oRet = null;
                        // A null source and an empty source both map to the default source, so
                        // neither ever creates a second tracer.
                        if (String.IsNullOrEmpty(sSource))
                        {
                            sSource = _DefaultSource;
                        }
            
                        // The check and the insert must happen under one lock. Otherwise two
                        // threads asking for the same new source could both create it, and the
                        // second Add would throw on the duplicate key.
                        lock (_TracersLock)
                        {
                            // A new source shares the default switch object, so eLevel changes
                            // reach it too. It also copies the listeners present at this moment,
                            // including the notifier.
                            if (!_Tracers.TryGetValue(sSource, out oRet))
                            {
                                // create a correctly configured Tracer
                                oRet = new TraceSource(sSource);
                                // follow defaults closly
                                oRet.Switch = _Tracer.Switch;
                                oRet.Listeners.AddRange(_Tracer.Listeners);
            
                                _Tracers.Add(sSource, oRet);
                            }
                        }
            
                        return oRet;
            
                    }
            
                    /// <summary>
                    /// Adds the listener to every source known now. The default tracer is included,
                    /// so sources created later inherit the listener through the copy in
                    /// EnsureTracer. Adding the same listener twice registers it twice.
                    /// </summary>
                    public static void AddListener(TraceListener oListener)
                    {
                        lock (_TracersLock)
                        {
                            foreach (TraceSource source in _Tracers.Values)
                            {
                                source.Listeners.Add(oListener);
                            }
                        }
                    }
                    /// <summary>
                    /// We expose our internal Level for external outside control
                    /// </summary>
                    public static SourceLevels eLevel
                    {
                        get
                        {
                            return _Tracer.Switch.Level;
                        }
                        set
                        {
                            // Every source made by EnsureTracer shares this switch, so setting the
                            // level here changes filtering for all of them at once.
                            _Tracer.Switch.Level = value;
                        }
                    }
                    /// <summary>
                    /// Returns Our listener to the external world
                    /// </summary>
                    public static EventNotifier oNotifier
                    {
                        get
                        {
                            // The cast cannot fail: the static constructor is the only place that
                            // assigns the listener, and it assigns an EventNotifier.
                            return (EventNotifier)_Listener;
                        }
                    }
            
                    /// <summary>
                    /// In order to receive notifications we can subscribe with this event
                    /// </summary>
                    public static event TraceEventEventHandler evntEventOccured
                    {
                        // Forwards to the notifier's own event, so every subscriber attaches to
                        // the single shared listener instance.
                        add
                        {
                            ((EventNotifier)_Listener).evntEventOccured += value;
                        }
                        remove
                        {
                            ((EventNotifier)_Listener).evntEventOccured -= value;
                        }
                    }
                    #endregion CONSTRUCTORS
            
                    #region METHODS
            
                    /// <summary>
                    /// Writes the event.
                    /// </summary>
                    /// <param name="eEventType">Type of the e event.</param>
                    /// <param name="sSource">The source.</param>
                    /// <param name="MessageFormat">The message format.</param>
                    /// <param name="args">The args.</param>
                    public static void WriteEvent(TraceEventType eEventType, String sSource, String MessageFormat, params Object[] args)
                    {
                        WriteEventInternal(eEventType, MessageFormat, args);
                    }
            
                    /// <summary>
                    /// Writes the event.
                    /// </summary>
                    /// <param name="eEventType">Type of the e event.</param>
                    /// <param name="sSource">The source.</param>
                    /// <param name="id">The id.</param>
                    /// <param name="MessageFormat">The message format.</param>
                    /// <param name="args">The args.</param>
                    public static void WriteEvent(TraceEventType eEventType, String sSource, Int32 id, String MessageFormat, params Object[] args)
                    {
                        WriteEventInternal(eEventType, MessageFormat, args);
                    }
            
                    /// <summary>
                    /// Writes the event.
                    /// </summary>
                    /// <param name="eEventType">Type of the e event.</param>
                    /// <param name="id">The id.</param>
                    /// <param name="MessageFormat">The message format.</param>
                    /// <param name="args">The args.</param>
                    public static void WriteEvent(TraceEventType eEventType, Int32 id, String MessageFormat, params Object[] args)
                    {
                        WriteEventInternal(eEventType, MessageFormat, args);
                    }
            
                    /// <summary>
                    /// Writes the event.
                    /// </summary>
                    /// <param name="eEventType">Type of the e event.</param>
                    /// <param name="MessageFormat">The message format.</param>
                    /// <param name="args">The args.</param>
                    public static void WriteEvent(TraceEventType eEventType, String MessageFormat, params Object[] args)
                    {
                        WriteEventInternal(eEventType, MessageFormat, args);
                    }
            
                    /// <summary>
                    /// Writes the message as it is, at the Information level.
                    /// </summary>
                    public static void WriteLine(String Message)
                    {
                        WriteEventInternal(TraceEventType.Information, "{0}", Message);
                    }

                    /// <summary>
                    /// Writes to log4net directly rather than through a TraceSource, so neither
                    /// eLevel nor the notifier sees these messages.
                    /// </summary>
                    static void WriteEventInternal(TraceEventType eEventType, String MessageFormat, params Object[] args)
                    {
                        try
                        {
                            ILog objLog4Net = Log4NetHelper.GetTypeLogger(4) as ILog;
                            // Critical maps to Fatal and Verbose maps to the log4net Verbose
                            // level. Start, Stop, Suspend, Resume and Transfer match no case and
                            // are dropped without output.
                            switch(eEventType)
                            {
                                case TraceEventType.Critical:
                                    objLog4Net.FatalFormat(MessageFormat, args);
                                    break;
                                case TraceEventType.Error:
                                    objLog4Net.ErrorFormat(MessageFormat, args);
                                    break;
                                case TraceEventType.Warning:
                                    objLog4Net.WarnFormat(MessageFormat, args);
                                    break;
                                case TraceEventType.Information:
                                    objLog4Net.InfoFormat(MessageFormat, args);
                                    break;
                                case TraceEventType.Verbose:
                                    // ILog has no format helper for Verbose, so the message is
                                    // formatted here and passed to the underlying logger. A
                                    // FormatException from a bad format string goes to the catch
                                    // below.
                                    objLog4Net.Logger.Log(null, log4net.Core.Level.Verbose, String.Format(MessageFormat, args), null);
                                    break;
                            }
                        }
                        catch (Exception oE)
                        {
                            // Logging failures never reach the caller, whether the cause is a null
                            // logger from the cast or a bad format string. Only the exception
                            // message is written to the console.
                            Console.WriteLine(oE.Message);
                        }
                    }
                    #endregion METHODS
                }
            
            }
