/*
 * A row of status counts with a name plus three integers: users in the organization, sessions and
 * GP servers. TableStatus.Table holds a list of these, and the class is marked both Serializable
 * and DataContract.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;


namespace UserManagement
{
    [Serializable] 
    [DataContract]
    public class StatusRow
    {
        public StatusRow()
        { 
        }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int CUUsersInOrg { get; set; }
        [DataMember]
        public int SessionsCount { get; set; }
        [DataMember]
        public int GPServers { get; set; }
       
    }
}
