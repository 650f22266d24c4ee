/*
 * A SOAP-style client for the historical-reporting uploader service, built on StubbornWebClient.
 * Each typed operation passes its method name and a one-element argument array to Invoke and casts
 * the first result element to the response type. InvokeWSMethod turns any failure into a
 * ServiceUnavailableException that carries elapsed time, timeout, URL and method name. The
 * shadowed Url and UseDefaultCredentials properties share one flag, so that switching away from a
 * localhost debug URL does not silently turn default credentials on unless a caller set them
 * explicitly.
 */
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader {
    using System.Diagnostics;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using System;
    using System.Net;
    using System.Threading;
    using System.Security.Cryptography;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HRUploaderServiceWSClient : CalnoRix.Core.WebServices.StubbornWebClient {

        /// <summary>
        /// Set to true on the first assignment through this class's UseDefaultCredentials setter
        /// and never reset. After that, the Url setter leaves credentials alone.
        /// </summary>
        private bool m_bUseDefaultCredentialsSet;
        /// <summary>
        /// Backing field for LastOutgoingMessageSize, 0 until a size is recorded.
        /// </summary>
        private int _lastOutgoingMessageSize;

        public HRUploaderServiceWSClient() {
        }

		/// <summary>
		/// Declared with new, so it hides the base member: code that sets Url through a
		/// StubbornWebClient reference bypasses the credential handling below.
		/// </summary>
		public new string Url {
			get {
				return base.Url;
			}
			set {
				//UseDefaultCredentials will automatically be set to TRUE when the Url is changed,
				//but that's not what we want when we're using a localhost URL for IIS Express (when debugging).
				//We choose to not use default credentials and rather use the user specific a login token by default.
				if (IsIISExpressUrl(base.Url) && !m_bUseDefaultCredentialsSet && !IsIISExpressUrl(value)) {
					//This might look overkill - but it's not.
					//It's important to prevent UseDefaultCredentials = true - for debug scenarios.
					base.UseDefaultCredentials = false;
				}

				base.Url = value;
			}
		}

		/// <summary>
		/// Also hides the base member; only assignments made through this class set the flag that
		/// the Url setter checks.
		/// </summary>
		public new bool UseDefaultCredentials {
			get {
				return base.UseDefaultCredentials;
			}
			set {
				base.UseDefaultCredentials = value;

				m_bUseDefaultCredentialsSet = true;
			}
		}

		private bool IsIISExpressUrl(string sUrl) {
			// Null and empty strings count as not localhost. A whitespace-only or relative string
			// still reaches new Uri, which throws UriFormatException.
			if (sUrl == null || sUrl == string.Empty) {
				return false;
			}

			Uri url = new Uri(sUrl);
			if (url.Port >= 1024 && string.Compare(url.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Every failure from the base call is rethrown as a ServiceUnavailableException, so
		/// callers need to catch only that type.
		/// </summary>
		protected override object[] InvokeWSMethod(string methodName, object[] parameters) {
			// Started before the call so that ExecutionTime covers the time spent in the failed
			// request, including a timeout.
			Stopwatch sw = Stopwatch.StartNew();

			try {
				return base.InvokeWSMethod(methodName, parameters);
			} catch (WebException webEx) {
				// Web failures go through the factory, which receives the WebException along with
				// the elapsed time, the method name, the timeout and the URL.
				throw CalnoRix.Configuration.Exceptions.ServiceUnavailableException.CreateServiceUnavailableException(webEx, sw.Elapsed,
					methodName, Timeout, Url);
			} catch (Exception ex) {
				// Any other exception is wrapped with UnknownReason and the original kept as the
				// inner exception, including one that is already a ServiceUnavailableException.
				CalnoRix.Configuration.Exceptions.ServiceUnavailableException serviceUnavailableEx =
					new CalnoRix.Configuration.Exceptions.ServiceUnavailableException(ex.Message,
							ex, CalnoRix.Configuration.Exceptions.ServiceUnavailableReason.UnknownReason);
				serviceUnavailableEx.ExecutionTime = sw.Elapsed;
				serviceUnavailableEx.Timeout = Timeout;
				// Url here is the shadowed property, which returns base.Url, the address that was
				// called.
				serviceUnavailableEx.Url = Url;
				serviceUnavailableEx.MethodName = methodName;
				throw serviceUnavailableEx;
			}
		}

		public CalnoRix.ZalriVio.Uploader.DataContracts.CreatePackageUploadTicketResponse CreatePackageUploadTicket(CalnoRix.ZalriVio.Uploader.DataContracts.CreatePackageUploadTicketRequest request) {
            // Returns the first element of the result array, cast to the response type. A
            // different type at that position throws InvalidCastException.
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.CreatePackageUploadTicketResponse)(this.Invoke("CreatePackageUploadTicket", new object[] {
                        request})[0]));
        }
        
        public CalnoRix.ZalriVio.Uploader.DataContracts.UploadPackageFragmentResponse UploadPackageFragment(CalnoRix.ZalriVio.Uploader.DataContracts.UploadPackageFragmentRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.UploadPackageFragmentResponse)(this.Invoke("UploadPackageFragment", new object[] {
                        request})[0]));
        }
        
        public CalnoRix.ZalriVio.Uploader.DataContracts.ResumeUploaderResponse ResumeUploader(CalnoRix.ZalriVio.Uploader.DataContracts.ResumeUploaderRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.ResumeUploaderResponse)(this.Invoke("ResumeUploader", new object[] {
                        request})[0]));
        }
        
        public CalnoRix.ZalriVio.Uploader.DataContracts.UploaderBaseResponse CheckConnection(CalnoRix.ZalriVio.Uploader.DataContracts.UploaderBaseRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.UploaderBaseResponse)(this.Invoke("CheckConnection", new object[] {
                        request})[0]));
        }
        
        public CalnoRix.ZalriVio.Uploader.DataContracts.GetSchemaResponse GetSchema(CalnoRix.ZalriVio.Uploader.DataContracts.GetSchemaRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.GetSchemaResponse)(this.Invoke("GetSchema", new object[] {
                        request})[0]));
        }
        
        public CalnoRix.ZalriVio.Uploader.DataContracts.CloseTicketResponse CloseTicket(CalnoRix.ZalriVio.Uploader.DataContracts.CloseTicketRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.CloseTicketResponse)(this.Invoke("CloseTicket", new object[] {
                        request})[0]));
        }
        
        public CalnoRix.ZalriVio.Uploader.DataContracts.FailedUploadPackageFragmentResponse FailedUploadPackageFragment(CalnoRix.ZalriVio.Uploader.DataContracts.FailedUploadPackageFragmentRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.FailedUploadPackageFragmentResponse)(this.Invoke("FailedUploadPackageFragment", new object[] {
                        request})[0]));
        }

        /// <summary>
        /// Records the length, in bytes, of the data sent in the SOAP envelope, used for the network band width control
        /// </summary>
        /// <param name="size">The number of bytes sent in the last web service call</param>
        public void RecordLastOutgoingMessageSize(int size)
        {
            // The private setter means only this method changes the value, which holds whatever
            // size the caller last recorded.
            LastOutgoingMessageSize = size;
        }

        public int LastOutgoingMessageSize
        {
            get { return _lastOutgoingMessageSize; }
            private set { _lastOutgoingMessageSize = value; }
        }

        public CalnoRix.ZalriVio.Uploader.DataContracts.GetNodesTicketsByCloseTimeResponse GetNodesTickets(CalnoRix.ZalriVio.Uploader.DataContracts.GetNodesTicketsByCloseTimeRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.GetNodesTicketsByCloseTimeResponse)(this.Invoke("GetNodesTickets", new object[] {
                        request})[0]));
        }
        
        public CalnoRix.ZalriVio.Uploader.DataContracts.GetOrganizationUploadStateResponse GetOrgTicketUploadState(CalnoRix.ZalriVio.Uploader.DataContracts.GetOrganizationUploadStateRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.GetOrganizationUploadStateResponse)(this.Invoke("GetOrgTicketUploadState", new object[] {
                        request})[0]));
        }

        public CalnoRix.ZalriVio.Uploader.DataContracts.ResumeUploadOrganizationTicketResponse ResumeOrganizationTicket(CalnoRix.ZalriVio.Uploader.DataContracts.ResumeUploadOrganizationTicketRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.ResumeUploadOrganizationTicketResponse)(this.Invoke("ResumeOrganizationTicket", new object[] {
                        request})[0]));
        }

        public CalnoRix.ZalriVio.Uploader.DataContracts.PerformOrgTicketOperationResponse PerformOrgTicketOperation(CalnoRix.ZalriVio.Uploader.DataContracts.PerformOrgTicketOperationRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.PerformOrgTicketOperationResponse)(this.Invoke("PerformOrgTicketOperation", new object[] {
                        request})[0]));
        }
        
        public CalnoRix.ZalriVio.Uploader.DataContracts.CreateOrganizationPackageUploadTicketResponse CreateOrganizationTicket(CalnoRix.ZalriVio.Uploader.DataContracts.CreateOrganizationPackageUploadTicketRequest request) {
            return ((CalnoRix.ZalriVio.Uploader.DataContracts.CreateOrganizationPackageUploadTicketResponse)(this.Invoke("CreateOrganizationTicket", new object[] {
                        request})[0]));
        }
        
        public string GetBackupAndZipFolderPath() {
            // new object[1] passes one null argument, matching the one-element argument array that
            // every other operation sends.
            return ((string)(this.Invoke("GetBackupAndZipFolderPath", new object[1])[0]));
        }
	}
}
