/*
 * Cloud providers with implicit values: Azure is 0, AzureGovernment 1, Aws 2.
 */
namespace ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;

public enum CloudConnectionType
{
    Azure,
    AzureGovernment,
    Aws
}
