/*
 * A partial SOAP client for the incidents service, built on StubbornWebClient. Each of its three
 * operations passes one request object to Invoke under the operation's name and casts the first
 * element of the returned array to the response type. The Url and UseDefaultCredentials wrappers
 * keep track of whether credentials were chosen by the caller. When the URL moves from a localhost
 * endpoint to any other endpoint, default credentials are switched off unless the caller had set
 * them.
 */
namespace CalnoRix.ZalriVio.IncidentsViewer.Communication {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using CalnoRix.Core.WebServices;
    using CalnoRix.ZalriVio.Incidents.Contracts;
    
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class IncidentsDataWSClient : StubbornWebClient {
        
        public IncidentsDataWSClient() {
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                // Recording the explicit choice stops later Url changes from overriding it.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            // A non-empty string that is not an absolute URI makes the Uri constructor throw, and
            // the exception propagates out of the Url setter.
            System.Uri serviceUri = new System.Uri(url);
            // Both conditions must hold, and the host is compared case-insensitively: localhost:80
            // gives false, while LOCALHOST:8080 gives true.
            if (((serviceUri.Port >= 1024) 
                        && (string.Compare(serviceUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        public new DeleteIncidentsResponse DeleteIncidents(DeleteIncidentsRequest request) {
            // The new modifier hides any base member with the same name. The object array holds
            // the single request, and element 0 of the result is the response.
            return ((DeleteIncidentsResponse)(this.Invoke("DeleteIncidents", new object[] {
                        request})[0]));
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        public new GetAllIncidentsReversedResponse GetIncidentsReversed(GetAllIncidentsReversedRequest request) {
            return ((GetAllIncidentsReversedResponse)(this.Invoke("GetIncidentsReversed", new object[] {
                        request})[0]));
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        public new GetEventsMessagesResponse GetEventsMessages(GetEventsMessagesRequest request) {
            return ((GetEventsMessagesResponse)(this.Invoke("GetEventsMessages", new object[] {
                        request})[0]));
        }
    }
}
