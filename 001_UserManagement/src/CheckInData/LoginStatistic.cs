/*
 * Holds the timings, environment and organization, user identity, IP address and login server of
 * one login, as plain settable properties with no serialization attributes.
 */
using System;
using CalnoRix.General;
using System.Data.SqlClient;
using System.Data.Common;


namespace UserManagement.CheckInData
{
    public class LoginStatistic
    {
        
        public TimeSpan LoginRaceLAG { get; set; }
        
        public TimeSpan LoginTime { get; set; }
        
        public Guid EnvGuid { get; set; }
        
        public string OrgName { get; set; }
        
        public Guid UserGuid { get; set; }
        
        public string UserName { get; set; }
        
        public string IPAddress { get; set; }
        
        public string LoginServer { get; set; }
        


        
    }
}
