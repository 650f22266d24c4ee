/*
 * One schema entry read from JSON: Id is compared with an action's InstructionId, Response names
 * the action property to return, and Request holds PropertyBagRequest items.
 */
namespace Auditing
{
    public class RequestResponseModel
    {
        private string id;
        private PropertyBagRequest[] request;
        private string response;

        public RequestResponseModel() { }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public PropertyBagRequest[] Request
        {
            get { return request; }
            set { request = value; }
        }

        public string Response
        {
            get { return response; }
            set { response = value; }
        }
    }
}
