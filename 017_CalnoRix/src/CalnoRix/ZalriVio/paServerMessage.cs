using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// A coded message between an agent and the server about one connection. An object that goes
    /// with it (settings, a fault, user info) travels as JSON in ConnectionPrivateData.
    /// </summary>
    [DataContract]
    public class paServerMessage
    {
        [DataMember]
        public string ComputerName { get; set; }

        [DataMember]
        public string OrganizationName { get; set; }

        [DataMember]
        public int Code { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string ConnectionPrivateData { get; set; }

        [DataMember]
        public string ConnectionId { get; set; }

        /// <summary>
        /// The object the message carries, or the type's default when it carries none.
        /// </summary>
        public T GetResponseObject<T>()
        {
            if (string.IsNullOrEmpty(ConnectionPrivateData))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(ConnectionPrivateData);
        }

        public void SetConnectionObject(object connectionObject)
        {
            ConnectionPrivateData = connectionObject == null ? null : JsonConvert.SerializeObject(connectionObject);
        }
    }
}
