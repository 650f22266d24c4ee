/*
 * Start and stop contract for components that have a running lifecycle.
 */
namespace A
{
    internal interface IStartable
    {
        void Start();

        void Stop();
    }
}
