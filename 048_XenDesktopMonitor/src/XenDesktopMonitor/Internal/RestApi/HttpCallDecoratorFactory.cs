/*
 * Exposes one shared default decorator, created once and returned on every access.
 */
namespace XenDesktopMonitor.Internal.RestApi
{
    internal class HttpCallDecoratorFactory
    {
        public static IHttpCallDecorator DefaultDecorator { get; } = new DefaultHttpCallDecorator();
    }
}
