/*
 * A single operation that raises whatever count the implementer keeps.
 */
namespace AzureCloud.API.Interfaces
{
    public interface IIncreasable
    {
        void Increase();
    }
}
