/*
 * Login request contracts. The base carries user name, e-mail, password and passphrase. The
 * application variant adds the client's version, environment hash info, login IP and traffic
 * source id. Only [DataMember] properties are serialized.
 */
using System.ServiceModel;
using System.Runtime.Serialization;


namespace UserManagement.DataContracts
{
    [DataContract]
    public class LogInRequest
    {
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string EMail { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
    }
    [DataContract]
    public class ApplicationLogInRequest : LogInRequest
    {
        [DataMember]
        public string AppVersion { get; set; }
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
        [DataMember]
        public string sLoginIP { get; set; }
        [DataMember]
        public string sTraficSourceID { get; set; }
    }
    
}
