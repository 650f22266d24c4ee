namespace CalnoRix.Threading
{
    /// <summary>
    /// The taking side of a queue shared by threads.
    /// </summary>
    public interface IQueueReader<T>
    {
        T Dequeue();
    }
}
