using Newtonsoft.Json;
using CalnoRix.ZalriVio;
using System;




namespace AppLoadTimeTracer
{
    /// <summary>
    /// For Loaded and Timeout events p is a millisecond value; in the core test it points to a
    /// string.
    /// </summary>
    public delegate void TracerEventDelegate(int ProcessID, int EventType, UIntPtr p);
    public delegate void TracerErrorDelegate(int ErrorCode, string Error);
}
