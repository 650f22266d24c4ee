/*
 * Runs one-off EC2 power and screenshot actions for a single instance. Each method first refreshes
 * the static proxy held by the EC2 collector type. It then builds a new AwsCollectorProvider from
 * the credentials, region display name and service URL, that proxy, and two zero arguments, and
 * calls one provider operation.
 */
using System.Collections.Generic;
using AwsAccessor.Collectors.Base;
using AwsAccessor.Collectors.Ec2;
using AwsCollector;
using AwsCollector.DataUnits;
namespace AWSAccessor;

public static class AwsAccessorActions
{
    public static void StartInstances(string instance, string accessKey, string secretKey, string regiondislayName, string serviceUrl)
    {
        // CreateProxy only rebuilds the proxy when some EC2 collector was constructed with
        // UseProxy true; otherwise it returns at once and the provider gets whatever proxy the
        // static field already holds, possibly null.
        AwsDataCollectorBase<AwsEc2ItemWrapper, AwsUnit, AwsEc2FolderWrapper, FolderUnit>.CreateProxy();
        // The provider's instance operations take a list of ids, so the single id is wrapped in a
        // one-element list.
        List<string> arg = new List<string> {instance};
        new AwsCollectorProvider(accessKey, secretKey, regiondislayName, serviceUrl, AwsDataCollectorBase<AwsEc2ItemWrapper, AwsUnit, AwsEc2FolderWrapper, FolderUnit>.proxy, 0, 0).StartInstance(arg);
    }

    public static void StopInstances(string instance, string accessKey, string secretKey, string regiondislayName, string serviceUrl)
    {
        AwsDataCollectorBase<AwsEc2ItemWrapper, AwsUnit, AwsEc2FolderWrapper, FolderUnit>.CreateProxy();
        List<string> arg = new List<string> {instance};
        new AwsCollectorProvider(accessKey, secretKey, regiondislayName, serviceUrl, AwsDataCollectorBase<AwsEc2ItemWrapper, AwsUnit, AwsEc2FolderWrapper, FolderUnit>.proxy, 0, 0).StopInstance(arg);
    }

    public static void RebootInstances(string instance, string accessKey, string secretKey, string regiondislayName, string serviceUrl)
    {
        AwsDataCollectorBase<AwsEc2ItemWrapper, AwsUnit, AwsEc2FolderWrapper, FolderUnit>.CreateProxy();
        List<string> arg = new List<string> {instance};
        new AwsCollectorProvider(accessKey, secretKey, regiondislayName, serviceUrl, AwsDataCollectorBase<AwsEc2ItemWrapper, AwsUnit, AwsEc2FolderWrapper, FolderUnit>.proxy, 0, 0).RebootInstance(arg);
    }

    public static string GetScreenShot(string instance, string accessKey, string secretKey, string regiondislayName, string serviceUrl)
    {
        AwsDataCollectorBase<AwsEc2ItemWrapper, AwsUnit, AwsEc2FolderWrapper, FolderUnit>.CreateProxy();
        // The provider's string result is returned unchanged to the caller.
        return new AwsCollectorProvider(accessKey, secretKey, regiondislayName, serviceUrl, AwsDataCollectorBase<AwsEc2ItemWrapper, AwsUnit, AwsEc2FolderWrapper, FolderUnit>.proxy, 0, 0).GetScreenShot(instance);
    }
}
