/*
 * Holds a property name and a path as settable strings, both null until set, for example when JSON
 * fills RequestResponseModel.Request.
 */
namespace Auditing
{
    public class PropertyBagRequest
    {
        private string requestName;
        private string requestPath;

        public PropertyBagRequest() { }

        public string PropertyName
        {
            get { return requestName; }
            set { requestName = value; }
        }

        public string Path
        {
            get { return requestPath; }
            set { requestPath = value; }
        }
    }
}
