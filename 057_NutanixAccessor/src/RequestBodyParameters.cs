/*
 * Pairs a JSON string with an action name to form a request body.
 */
namespace NutanixAccessor
{
    public class RequestBodyParameters
    {
        public string Json { get; set; }
        public string ActionName { get; set; }    
    }
}
