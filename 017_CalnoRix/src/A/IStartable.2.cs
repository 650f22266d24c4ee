/*
 * Declares a start and stop pair for components that run between the two calls.
 */
namespace A
{
    internal interface IStartable
    {
        void Start();

        void Stop();
    }
}
