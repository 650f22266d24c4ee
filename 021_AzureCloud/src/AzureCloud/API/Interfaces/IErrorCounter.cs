/*
 * Reports the current error count as an int.
 */
namespace AzureCloud.API.Interfaces
{
    public interface IErrorCounter
    {
        int GetCount();
    }
}
