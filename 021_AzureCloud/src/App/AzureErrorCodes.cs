/*
 * String constants for Azure error codes, each value spelled exactly as its constant name.
 */
namespace App
{
    internal static class AzureErrorCodes
    {
        public const string NoRegisteredProviderFound = "NoRegisteredProviderFound";
        public const string ParentResourceNotFound = "ParentResourceNotFound";
        public const string ResourceGroupNotFound = "ResourceGroupNotFound";
    }
}
