using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// A session of the delivery site with its current connection and user, keyed by its session
    /// key.
    /// </summary>
    public class FluentSessionDefinition : IKeyedDef
    {
        public string Key => SessionKey.ToString();

        public Guid SessionKey { get; set; }

        public Guid? MachineId { get; set; }

        public string MachineName { get; set; }

        public DateTime? StartDate { get; set; }

        public int? LogOnDuration { get; set; }

        public int ConnectionState { get; set; }

        public DateTime? ConnectionStateChangeDate { get; set; }

        public long? CurrentConnectionId { get; set; }

        public int? FailureCatagory { get; set; }

        public DateTime? FailureDate { get; set; }

        public int? FailureReason { get; set; }

        public string CurrentConnectionClientName { get; set; }

        public string CurrentConnectionClientAddress { get; set; }

        public string CurrentConnectionClientVersion { get; set; }

        public string CurrentConnectionConnectedViaHostName { get; set; }

        public string CurrentConnectionConnectedViaIPAddress { get; set; }

        public string CurrentConnectionLaunchedViaHostName { get; set; }

        public string CurrentConnectionLaunchedViaIPAddress { get; set; }

        public bool CurrentConnectionIsReconnect { get; set; }

        public bool? CurrentConnectionIsSecureIca { get; set; }

        public string CurrentConnectionProtocol { get; set; }

        public DateTime? CurrentConnectionLogOnStartDate { get; set; }

        public DateTime? CurrentConnectionLogOnEndDate { get; set; }

        public long? CurrentConnectionBrokeringDuration { get; set; }

        public DateTime? CurrentConnectionBrokeringDate { get; set; }

        public DateTime? CurrentConnectionVmStartStartDate { get; set; }

        public DateTime? CurrentConnectionVmStartEndDate { get; set; }

        public DateTime? CurrentConnectionClientSessionValidateDate { get; set; }

        public DateTime? CurrentConnectionServerSessionValidateDate { get; set; }

        public DateTime? CurrentConnectionEstablishmentDate { get; set; }

        public DateTime? CurrentConnectionHdxStartDate { get; set; }

        public DateTime? CurrentConnectionHdxEndDate { get; set; }

        public int? CurrentConnectionAuthenticationDuration { get; set; }

        public DateTime? CurrentConnectionGpoStartDate { get; set; }

        public DateTime? CurrentConnectionGpoEndDate { get; set; }

        public DateTime? CurrentConnectionLogOnScriptsStartDate { get; set; }

        public DateTime? CurrentConnectionLogOnScriptsEndDate { get; set; }

        public DateTime? CurrentConnectionProfileLoadStartDate { get; set; }

        public DateTime? CurrentConnectionProfileLoadEndDate { get; set; }

        public DateTime? CurrentConnectionInteractiveStartDate { get; set; }

        public DateTime? CurrentConnectionInteractiveEndDate { get; set; }

        public long? CurrentConnectionDisconnectCode { get; set; }

        public DateTime? CurrentConnectionDisconnectDate { get; set; }

        public string UserSid { get; set; }

        public string UserUpn { get; set; }

        public string UserUserName { get; set; }

        public string UserFullName { get; set; }

        public string UserDomain { get; set; }

        public int SessionType { get; set; }

        public string DeliveryGroup { get; set; }

        public string DeliveryGroupID { get; set; }

        public bool IsAnonymous { get; set; }

        public List<CommonApplicationInstance> InstancesRunningOnSession { get; set; }

        /// <summary>
        /// Names of the applications running in the session, each once, joined with no separator.
        /// </summary>
        public string ApplicationsInUse { get; set; }

        /// <summary>
        /// Fills ApplicationsInUse from InstancesRunningOnSession; with no instances it is left as
        /// it is.
        /// </summary>
        public void FillSessionPublishedAppData()
        {
            if (InstancesRunningOnSession == null)
                return;

            ApplicationsInUse = string.Concat(InstancesRunningOnSession.Select(x => x.Name).Distinct());
        }

        public string FetchKey()
        {
            return Key;
        }

        /// <summary>
        /// Sets the values one by one and hands out the record on Build.
        /// </summary>
        public class FluentSessionBuilder
        {
            private readonly FluentSessionDefinition _definition = new FluentSessionDefinition();

            public FluentSessionBuilder WithSessionKey(Guid value)
            {
                _definition.SessionKey = value;
                return this;
            }

            public FluentSessionBuilder WithMachineId(Guid? value)
            {
                _definition.MachineId = value;
                return this;
            }

            public FluentSessionBuilder WithMachineName(string value)
            {
                _definition.MachineName = value;
                return this;
            }

            public FluentSessionBuilder WithStartDate(DateTime? value)
            {
                _definition.StartDate = value;
                return this;
            }

            public FluentSessionBuilder WithLogOnDuration(int? value)
            {
                _definition.LogOnDuration = value;
                return this;
            }

            public FluentSessionBuilder WithConnectionState(int value)
            {
                _definition.ConnectionState = value;
                return this;
            }

            public FluentSessionBuilder WithConnectionStateChangeDate(DateTime? value)
            {
                _definition.ConnectionStateChangeDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionId(long? value)
            {
                _definition.CurrentConnectionId = value;
                return this;
            }

            public FluentSessionBuilder WithFailureCatagory(int? value)
            {
                _definition.FailureCatagory = value;
                return this;
            }

            public FluentSessionBuilder WithFailureDate(DateTime? value)
            {
                _definition.FailureDate = value;
                return this;
            }

            public FluentSessionBuilder WithFailureReason(int? value)
            {
                _definition.FailureReason = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionClientName(string value)
            {
                _definition.CurrentConnectionClientName = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionClientAddress(string value)
            {
                _definition.CurrentConnectionClientAddress = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionClientVersion(string value)
            {
                _definition.CurrentConnectionClientVersion = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionConnectedViaHostName(string value)
            {
                _definition.CurrentConnectionConnectedViaHostName = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionConnectedViaIPAddress(string value)
            {
                _definition.CurrentConnectionConnectedViaIPAddress = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionLaunchedViaHostName(string value)
            {
                _definition.CurrentConnectionLaunchedViaHostName = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionLaunchedViaIPAddress(string value)
            {
                _definition.CurrentConnectionLaunchedViaIPAddress = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionIsReconnect(bool value)
            {
                _definition.CurrentConnectionIsReconnect = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionIsSecureIca(bool? value)
            {
                _definition.CurrentConnectionIsSecureIca = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionProtocol(string value)
            {
                _definition.CurrentConnectionProtocol = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionLogOnStartDate(DateTime? value)
            {
                _definition.CurrentConnectionLogOnStartDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionLogOnEndDate(DateTime? value)
            {
                _definition.CurrentConnectionLogOnEndDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionBrokeringDuration(long? value)
            {
                _definition.CurrentConnectionBrokeringDuration = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionBrokeringDate(DateTime? value)
            {
                _definition.CurrentConnectionBrokeringDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionVmStartStartDate(DateTime? value)
            {
                _definition.CurrentConnectionVmStartStartDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionVmStartEndDate(DateTime? value)
            {
                _definition.CurrentConnectionVmStartEndDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionClientSessionValidateDate(DateTime? value)
            {
                _definition.CurrentConnectionClientSessionValidateDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionServerSessionValidateDate(DateTime? value)
            {
                _definition.CurrentConnectionServerSessionValidateDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionEstablishmentDate(DateTime? value)
            {
                _definition.CurrentConnectionEstablishmentDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionHdxStartDate(DateTime? value)
            {
                _definition.CurrentConnectionHdxStartDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionHdxEndDate(DateTime? value)
            {
                _definition.CurrentConnectionHdxEndDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionAuthenticationDuration(int? value)
            {
                _definition.CurrentConnectionAuthenticationDuration = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionGpoStartDate(DateTime? value)
            {
                _definition.CurrentConnectionGpoStartDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionGpoEndDate(DateTime? value)
            {
                _definition.CurrentConnectionGpoEndDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionLogOnScriptsStartDate(DateTime? value)
            {
                _definition.CurrentConnectionLogOnScriptsStartDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionLogOnScriptsEndDate(DateTime? value)
            {
                _definition.CurrentConnectionLogOnScriptsEndDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionProfileLoadStartDate(DateTime? value)
            {
                _definition.CurrentConnectionProfileLoadStartDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionProfileLoadEndDate(DateTime? value)
            {
                _definition.CurrentConnectionProfileLoadEndDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionInteractiveStartDate(DateTime? value)
            {
                _definition.CurrentConnectionInteractiveStartDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionInteractiveEndDate(DateTime? value)
            {
                _definition.CurrentConnectionInteractiveEndDate = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionDisconnectCode(long? value)
            {
                _definition.CurrentConnectionDisconnectCode = value;
                return this;
            }

            public FluentSessionBuilder WithCurrentConnectionDisconnectDate(DateTime? value)
            {
                _definition.CurrentConnectionDisconnectDate = value;
                return this;
            }

            public FluentSessionBuilder WithUserSid(string value)
            {
                _definition.UserSid = value;
                return this;
            }

            public FluentSessionBuilder WithUserUpn(string value)
            {
                _definition.UserUpn = value;
                return this;
            }

            public FluentSessionBuilder WithUserUserName(string value)
            {
                _definition.UserUserName = value;
                return this;
            }

            public FluentSessionBuilder WithUserFullName(string value)
            {
                _definition.UserFullName = value;
                return this;
            }

            public FluentSessionBuilder WithUserDomain(string value)
            {
                _definition.UserDomain = value;
                return this;
            }

            public FluentSessionBuilder WithSessionType(int value)
            {
                _definition.SessionType = value;
                return this;
            }

            public FluentSessionBuilder WithDeliveryGroup(string value)
            {
                _definition.DeliveryGroup = value;
                return this;
            }

            public FluentSessionBuilder WithDeliveryGroupID(string value)
            {
                _definition.DeliveryGroupID = value;
                return this;
            }

            public FluentSessionBuilder WithIsAnonymous(bool value)
            {
                _definition.IsAnonymous = value;
                return this;
            }

            public FluentSessionDefinition Build()
            {
                return _definition;
            }
        }
    }
}
