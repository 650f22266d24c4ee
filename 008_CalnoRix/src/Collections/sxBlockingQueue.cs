namespace CalnoRix.Collections
{
    using System;
    using CalnoRix.Threading;

    /// <summary>
    /// CalnoRix Blocking Queue
    /// </summary>
    public class sxBlockingQueue<T> : ConsumerSupplierQueue<T>, IQueueReader<T>, IDisposable, IQueueWriter<T>
    {
    }
}
