namespace CalnoRix.Threading
{
    /// <summary>
    /// The giving side of a queue shared by threads.
    /// </summary>
    public interface IQueueWriter<T>
    {
        void Enqueue(T item);
    }
}
