/*
 * Hands out one shared default HTTP call decorator, created once with the class's static fields.
 */
namespace ObviNex.API.HttpCallDecorators
{
    public class HttpCallDecoratorFactory
    {
        public HttpCallDecoratorFactory()
        {

        }

        static IHttpCallDecorator _DefaultDecorator = new DefaultHttpCallDecorator();
        public static IHttpCallDecorator DefaultDecorator
        {
            get
            {
                // Every read returns this same instance, so all callers share it.
                return _DefaultDecorator;
            }
        }
    }
}
