/*
 * Declares an empty class that holds no state and has only a parameterless constructor.
 */
namespace AwsCollector.DataUnits
{
    public class WorkspaceFolderUnit
    {
        public WorkspaceFolderUnit()
        {
        }
    }
}
