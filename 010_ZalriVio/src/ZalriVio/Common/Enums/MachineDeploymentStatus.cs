/*
 * Deployment outcomes; Success is 0, so a default value reads as Success.
 */
namespace ZalriVio.Common.Enums
{
    public enum MachineDeploymentStatus
    {
        Success,
        Pending,
        Failed
    }
}
