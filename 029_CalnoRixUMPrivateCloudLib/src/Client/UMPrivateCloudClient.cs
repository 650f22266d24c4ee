using System;

using System.Xml.Serialization;
using System.Diagnostics;
using CalnoRix.UMPrivateCloud.Lib.Data;
using CalnoRix.Core.WebServices;
using CalnoRix.UMPrivateCloud.Lib.Interfaces;
using UserManagement.DataContracts;
using UserManagement.DataContracts.ServiceUser;

namespace CalnoRix.UMPrivateCloud.Lib.Client
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "UMPrivateCloudServiceSoap", Namespace = "http://calnorix.com/")]
    public class UMPrivateCloudClient : StubbornWebClient, IUMPrivateCloudService
    {
        private bool useDefaultCredentialsSetExplicitly;

        public UMPrivateCloudClient()
        {
        }

        public new string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                if (IsLocalFileSystemWebService(base.Url))
                {
                    if (!useDefaultCredentialsSetExplicitly)
                    {
                        if (!IsLocalFileSystemWebService(value)) { this.UseDefaultCredentials = false; }
                    }
                }
                base.Url = value;
            }
        }

        public new bool UseDefaultCredentials
        {
            get
            {
                return base.UseDefaultCredentials;
            }
            set
            {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        private bool IsLocalFileSystemWebService(string url)
        {
            if (url == null || url == string.Empty)
            {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (wsUri.Port >= 1024)
            {
                if (string.Compare(wsUri.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/ApplicationLogin", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateApplicationLoginResponse ApplicationLogin(CalnoRix.UMPrivateCloud.Lib.Data.PrivateApplicationLoginRequest request)
        {
            object[] results = this.Invoke("ApplicationLogin", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateApplicationLoginResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/ApplicationLogOff", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateApplicationLogOffResponse ApplicationLogOff(CalnoRix.UMPrivateCloud.Lib.Data.PrivateApplicationLogOffRequest request)
        {
            object[] results = this.Invoke("ApplicationLogOff", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateApplicationLogOffResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/CheckInUser", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateCheckInUserResponse CheckInUser(CalnoRix.UMPrivateCloud.Lib.Data.PrivateCheckInUserRequest request)
        {
            object[] results = this.Invoke("CheckInUser", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateCheckInUserResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/QueryLicense", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateQueryLicenseResponse QueryLicense(CalnoRix.UMPrivateCloud.Lib.Data.PrivateQueryLicenseRequest request)
        {
            object[] results = this.Invoke("QueryLicense", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateQueryLicenseResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/SimulateLogin", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateSimulateLoginResponse SimulateLogin(CalnoRix.UMPrivateCloud.Lib.Data.PrivateSimulateLoginRequest request)
        {
            object[] results = this.Invoke("SimulateLogin", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateSimulateLoginResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/ServiceUserLogin", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateServiceUserLoginResponse ServiceUserLogin(CalnoRix.UMPrivateCloud.Lib.Data.PrivateServiceUserLoginRequest request)
        {
            object[] results = this.Invoke("ServiceUserLogin", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateServiceUserLoginResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/SimulateLoginMonitor", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateSimulateLoginResponse SimulateLoginMonitor(CalnoRix.UMPrivateCloud.Lib.Data.PrivateSimulateLoginMonitorRequest request)
        {
            object[] results = this.Invoke("SimulateLoginMonitor", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateSimulateLoginResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/GetOrgMembers", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetOrgMembersResponse GetOrgMembers(CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetOrgMembersRequest request)
        {
            object[] results = this.Invoke("GetOrgMembers", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetOrgMembersResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/DisableNotifications", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateDisableNotificationsResponse DisableNotifications(CalnoRix.UMPrivateCloud.Lib.Data.PrivateDisableNotificationsRequest request)
        {
            object[] results = this.Invoke("DisableNotifications", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateDisableNotificationsResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/UpdateUserDetails", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateUpdateUserDetailsResponse UpdateUserDetails(CalnoRix.UMPrivateCloud.Lib.Data.PrivateUpdateUserDetailsRequest request)
        {
            object[] results = this.Invoke("UpdateUserDetails", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateUpdateUserDetailsResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/InviteColleagues", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateInviteColleaguesResponse InviteColleagues(CalnoRix.UMPrivateCloud.Lib.Data.PrivateInviteColleaguesRequest request)
        {
            object[] results = this.Invoke("InviteColleagues", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateInviteColleaguesResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/GetWelteTia", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetWelteTiaResponse GetWelteTia(CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetWelteTiaRequest request)
        {
            object[] results = this.Invoke("GetWelteTia", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetWelteTiaResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/ReliableCheckInUser", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateReliableCheckInUserResponse ReliableCheckInUser(CalnoRix.UMPrivateCloud.Lib.Data.PrivateReliableCheckInUserRequest request)
        {
            object[] results = this.Invoke("ReliableCheckInUser", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateReliableCheckInUserResponse)(results[0]));
        }



        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/ReliableCheckInMonitorUser", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateReliableCheckInUserResponse ReliableCheckInMonitorUser(CalnoRix.UMPrivateCloud.Lib.Data.PrivateReliableCheckInUserRequest request)
        {
            object[] results = this.Invoke("ReliableCheckInMonitorUser", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateReliableCheckInUserResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/PublishReport", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivatePublishReportResponse PublishReport(CalnoRix.UMPrivateCloud.Lib.Data.PrivatePublishReportRequest request)
        {
            object[] results = this.Invoke("PublishReport", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivatePublishReportResponse)(results[0]));
        }



        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/AcceptEULA", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateAcceptEULAResponse AcceptEULA(CalnoRix.UMPrivateCloud.Lib.Data.PrivateAcceptEULARequest request)
        {
            object[] results = this.Invoke("AcceptEULA", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateAcceptEULAResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/CheckForNewVersion", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateCheckForNewVersionResponse CheckForNewVersion(CalnoRix.UMPrivateCloud.Lib.Data.PrivateCheckForNewVersionRequest request)
        {
            object[] results = this.Invoke("CheckForNewVersion", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateCheckForNewVersionResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/InstallOrUpdateMonitor", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateBaseResponse InstallOrUpdateMonitor(UserManagement.DataContracts.ServiceUser.InstallOrUpdateMonitorRequest request)
        {
            object[] results = this.Invoke("InstallOrUpdateMonitor", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateBaseResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/GetInsightsURL", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetInsightsURLResponse GetInsightsURL()
        {
            object[] results = this.Invoke("GetInsightsURL", new object[0]);
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetInsightsURLResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/SetOrganizationConfiguration", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateSetOrgConfigResponse SetOrganizationConfiguration(UserManagement.DataContracts.PrivateSetOrgConfigRequest request)
        {
            object[] results = this.Invoke("SetOrganizationConfiguration", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateSetOrgConfigResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/SendDirectEMail", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SendDirectEMail(CalnoRix.UMPrivateCloud.Lib.Data.PrivateExpertActionAddedRequest request)
        {
            object[] results = this.Invoke("SendDirectEMail", new object[] {
                        request});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/StartAATrialPeriod", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateStartAATrialPeriodResponse StartAATrialPeriod(CalnoRix.UMPrivateCloud.Lib.Data.PrivateStartAATrialPeriodRequest request)
        {
            object[] results = this.Invoke("StartAATrialPeriod", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateStartAATrialPeriodResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/StartSolveTrialPeriod", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateStartSolveTrialPeriodResponse StartSolveTrialPeriod(CalnoRix.UMPrivateCloud.Lib.Data.PrivateStartSolveTrialPeriodRequest request)
        {
            object[] results = this.Invoke("StartSolveTrialPeriod", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateStartSolveTrialPeriodResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/StartClientMetricsTrialPeriod", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateStartClientMetricsTrialPeriodResponse StartClientMetricsTrialPeriod(CalnoRix.UMPrivateCloud.Lib.Data.PrivateStartClientMetricsTrialPeriodRequest request)
        {
            object[] results = this.Invoke("StartClientMetricsTrialPeriod", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateStartClientMetricsTrialPeriodResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/GetJWTToken", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetJWTTokenResponse GetJWTToken(CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetJWTTokenRequest request)
        {
            object[] results = this.Invoke("GetJWTToken", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.PrivateGetJWTTokenResponse)(results[0]));
        }
    }
}
