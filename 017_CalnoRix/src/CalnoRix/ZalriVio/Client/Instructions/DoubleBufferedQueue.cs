namespace CalnoRix.ZalriVio.Client.Instructions
{
    using System;
    using System.Collections.Concurrent;

    using log4net;

    using CalnoRix.ZalriVio.CommonTypes;
    using CalnoRix.ZalriVio.Instructions;

    public partial class DoubleBufferedQueue : IDisposable
    {
    }
}
