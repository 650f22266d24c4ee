/*
 * Client for an incidents web service, built on StubbornWebClient. Each operation passes its name
 * and the single request object to Invoke and casts the first returned element to the response
 * type. When Invoke returns null, a new empty response is returned instead. InvokeWSMethod turns
 * every failure of the base call into a ServiceUnavailableException that carries elapsed time,
 * timeout, URL and method name. The Url and UseDefaultCredentials setters share one flag, so that
 * moving from a local URL to a remote one turns off default credentials unless the caller has set
 * them.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.ComponentModel;
using Impl = CalnoRix.ZalriVio.Incidents;
using Reflection = System.Reflection;

using CalnoRix.ZalriVio.Incidents.Contracts;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Core.WebServices;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Client.Incidents.WSClient {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IncidentsWSClient : StubbornWebClient {

        /// <summary>
        /// Set by the UseDefaultCredentials setter and never cleared, so one explicit assignment
        /// stops the Url setter from changing credentials for the rest of this object's life.
        /// </summary>
        private bool useDefaultCredentialsSetExplicitly;

        public IncidentsWSClient() {
        }

        /// <remarks/>
        public new string Url {
			get {
                return base.Url;
            }
            set {
				if (( ( ( this.IsLocalhost ( base.Url ) == true ) && ( this.useDefaultCredentialsSetExplicitly == false ) ) && ( this.IsLocalhost ( value ) == false ) )) {
					base.UseDefaultCredentials = false;
				}
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                // Recorded after the base assignment; the Url setter reads this flag.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        private bool IsLocalhost ( string url ) {
            
            // Null or empty means no URL is set yet, which counts as not local.
            if (( ( url == null ) || ( url == string.Empty ))) {
                return false;
            }
            
			// A malformed or relative string makes the Uri constructor throw, so the Url setter
			// can fail on a bad old or new value.
			Uri wsUri = new Uri ( url );
			
            if (( ( ( wsUri.Port >= 1024 ) && ( string.Compare ( wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase ) == 0 ) )  )) {
                return true;
            }
            
            return false;
        }
		
		protected override object[] InvokeWSMethod ( string methodName, object[] parameters ) {
			// Started before the base call, so Elapsed covers the time up to the failure.
			Stopwatch sw = Stopwatch.StartNew();
			try
			{
				return base.InvokeWSMethod ( methodName, parameters );
			}
			catch ( System.Net.WebException wex )
			{
				// Web errors go through the factory, which receives the original exception along
				// with the same timing details.
				throw ServiceUnavailableException.CreateServiceUnavailableException ( wex, sw.Elapsed, methodName, this.Timeout, this.Url );
			}
			catch (Exception ex)
			{
				// Any other failure is also reported as service-unavailable, with reason Unknown and
				// the same timing details.
				var actualEx = new ServiceUnavailableException ( ex.Message, ex, ServiceUnavailableReason.Unknown );
                // The timing fields are filled in after construction so they match what the
                // WebException path reports.
                actualEx.ExecutionTime = sw.Elapsed;
                actualEx.Timeout       = this.Timeout;
                actualEx.Url           = this.Url;
                actualEx.MethodName    = methodName;
				throw actualEx;
			}
		}

        /// <remarks/>
        public CheckClientStatusResponse CheckClientStatus( CheckClientStatusRequest request ) {
            var invoke = (object[])this.Invoke("CheckClientStatus", new object[] {
                        request } );

			if ( invoke == null ) {
				// An empty response is returned instead of null, so callers need no null check;
				// WebServiceVersion is left unset.
				return new CheckClientStatusResponse ();
			}
			else {
                var value = (CheckClientStatusResponse)invoke[0];
                // The service version is an optional second result element. It is null when the
                // element is absent or null, and otherwise converted to text.
                value.WebServiceVersion = invoke.Length > 1 ? invoke[1]?.ToString() : null;
                return value;
            }
        }

        /// <remarks/>
        public BaseIncidentResponse CheckIncidentsServiceStatus( BaseIncidentRequest request ) {
            
			var invoke = (object[])this.Invoke("CheckIncidentsServiceStatus", new object[] {
							request });
						
			if ( invoke == null ) {
				return new BaseIncidentResponse ();
			}
			else {
				return (BaseIncidentResponse)invoke[0];
			}
        }

        /// <remarks/>
        public CheckIncidentsStatusResponse CheckIncidentsStatus( CheckIncidentsStatusRequest request ) {
            
			var invoke = (object[])this.Invoke("CheckIncidentsStatus", new object[] {
							request } );
						
			if ( invoke == null ) {
				return new CheckIncidentsStatusResponse ();
			}
			else {
				return (CheckIncidentsStatusResponse)invoke[0];
			}
        }

        /// <remarks/>
        public GetDefaultTemplatesResponse GetDefaultTemplates ( GetDefaultTemplatesRequest request ) {

            var invoke = (object[])this.Invoke( "GetDefaultTemplates", new object[] {
                        request } );

            if ( invoke == null ) {
                return new GetDefaultTemplatesResponse ();
            } else {
                return (GetDefaultTemplatesResponse)invoke[0];
            }
        }

        /// <remarks/>
        public ReportIncidentResponse ReportIncidents( ReportIncidentRequest request ) {
            var invoke = (object[])this.Invoke("ReportIncidents", new object[] {
                        request } );

			if ( invoke == null ) {
				return new ReportIncidentResponse ();
			}
			else {
                var value = (ReportIncidentResponse)invoke[0];
                // Same version handling as in CheckClientStatus.
                value.WebServiceVersion = invoke.Length > 1 ? invoke[1]?.ToString() : null;
                return value;
            }

        }

        /// <remarks/>
        public GetOldIncidentsResponse GetOldIncidents( GetOldIncidentsRequest request ) {
            
			var invoke = (object[])this.Invoke("GetOldIncidents", new object[] {
						request } );
						
			if ( invoke == null ) {
				return new GetOldIncidentsResponse ();
			}
			else {
				return (GetOldIncidentsResponse)invoke[0];
			}
        }

        /// <remarks/>
        public void IncidentNotifierCheckout( CheckClientStatusRequest request ) {
            // One-way style call: whatever Invoke returns is discarded.
            this.Invoke("IncidentNotifierCheckout", new object[] {
                        request });
        }

        /// <remarks/>
        public void HandleFollowUpActions( ReportIncidentRequest request ) {
            this.Invoke("HandleFollowUpActions", new object[] {
                        request } );
        }

        #region Diagnostics

        public void RecordLastOutgoingMessageSize ( int size ) {
            // Only stores the size, which the LastOutgoingMessageSize getter then exposes; this
            // class never calls this method itself.
            this.LastOutgoingMessageSize = size;
        }
                
        public int LastOutgoingMessageSize {
            get; private set;
        }
        #endregion
    }
}
#pragma warning restore 1591
