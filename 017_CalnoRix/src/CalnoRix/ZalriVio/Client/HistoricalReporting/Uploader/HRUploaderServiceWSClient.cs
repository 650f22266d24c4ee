using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.ClusterUploader;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Core.WebServices;
using CalnoRix.WebServices;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;

[GeneratedCode("System.Web.Services", "4.0.30319.1")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[WebServiceBinding(Name = "HRUploaderServiceSoap", Namespace = "http://calnorix.com/")]
[XmlInclude(typeof(UploaderBaseResponse))]
[SecureHttp(Sid = "client", ExtensionType = typeof(ClientEncryptedSessionSoapExtension))]
public class HRUploaderServiceWSClient : StubbornWebClient, IClusterUploaderService,
	IUploaderService, ITrackSoapMessageSize, IRequireOrganizationPermissions, IPrivateCloudUploaderService
{
	private bool useDefaultCredentialsSetExplicitly;

	private int lastOutgoingMessageSize;

	/// <remarks />
	public HRUploaderServiceWSClient()
	{
	}

	/// <remarks />
	public new string Url
	{
		get
		{
			return base.Url;
		}
		set
		{
			if (IsLocalFileSystemWebService(base.Url) && !useDefaultCredentialsSetExplicitly &&
			    !IsLocalFileSystemWebService(value))
			{
				((WebClientProtocol)this).UseDefaultCredentials = false;
			}

			base.Url = value;
		}
	}

	/// <remarks />
	public new bool UseDefaultCredentials
	{
		get
		{
			return ((WebClientProtocol)this).UseDefaultCredentials;
		}
		set
		{
			((WebClientProtocol)this).UseDefaultCredentials = value;
			useDefaultCredentialsSetExplicitly = true;
		}
	}

	private bool IsLocalFileSystemWebService(string url)
	{
		if (url == null || url == string.Empty)
		{
			return false;
		}

		Uri uri = new Uri(url);
		if (uri.Port >= 1024 && string.Compare(uri.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0)
		{
			return true;
		}

		return false;
	}

	protected override object[] InvokeWSMethod(string methodName, object[] parameters)
	{
		Stopwatch sw = Stopwatch.StartNew();
		try
		{
			return base.InvokeWSMethod(methodName, parameters);
		}
		catch (WebException ex)
		{
			throw CalnoRix.Configuration.Exceptions.ServiceUnavailableException.CreateServiceUnavailableException(ex,
				sw.Elapsed, methodName, base.Timeout, Url);
		}
		catch (Exception ex)
		{
			throw new CalnoRix.Configuration.Exceptions.ServiceUnavailableException(ex.Message, ex,
				CalnoRix.Configuration.Exceptions.ServiceUnavailableReason.Unknown)
			{
				ExecutionTime = sw.Elapsed, Timeout = base.Timeout, Url = Url, MethodName = methodName
			};
		}
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/CreatePackageUploadTicket",
		ParameterStyle = SoapParameterStyle.Wrapped, RequestNamespace = "http://calnorix.com/",
		ResponseNamespace = "http://calnorix.com/", Use = SoapBindingUse.Literal)]
	public CreatePackageUploadTicketResponse CreatePackageUploadTicket(
		CreatePackageUploadTicketRequest request)
	{
		return (CreatePackageUploadTicketResponse)base.Invoke("CreatePackageUploadTicket",
			new object[1] { request })[0];
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/UploadPackageFragment",
		ParameterStyle = SoapParameterStyle.Wrapped, RequestNamespace = "http://calnorix.com/",
		ResponseNamespace = "http://calnorix.com/", Use = SoapBindingUse.Literal)]
	public UploadPackageFragmentResponse
		UploadPackageFragment(UploadPackageFragmentRequest request)
	{
		return (UploadPackageFragmentResponse)base.Invoke("UploadPackageFragment",
			new object[1] { request })[0];
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/ResumeUploader", ParameterStyle = SoapParameterStyle.Wrapped,
		RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/",
		Use = SoapBindingUse.Literal)]
	public ResumeUploaderResponse ResumeUploader(ResumeUploaderRequest request)
	{
		return (ResumeUploaderResponse)base.Invoke("ResumeUploader", new object[1] { request })[0];
	}
 
	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/CheckConnection", ParameterStyle = SoapParameterStyle.Wrapped,
		RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/",
		Use = SoapBindingUse.Literal)]
	public UploaderBaseResponse CheckConnection(UploaderBaseRequest request)
	{
		return (UploaderBaseResponse)base.Invoke("CheckConnection", new object[1] { request })[0];
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/GetSchema", ParameterStyle = SoapParameterStyle.Wrapped,
		RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/",
		Use = SoapBindingUse.Literal)]
	public GetSchemaResponse GetSchema(GetSchemaRequest request)
	{
		return (GetSchemaResponse)base.Invoke("GetSchema", new object[1] { request })[0];
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/CloseTicket", ParameterStyle = SoapParameterStyle.Wrapped,
		RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/",
		Use = SoapBindingUse.Literal)]
	public CloseTicketResponse CloseTicket(CloseTicketRequest request)
	{
		return (CloseTicketResponse)base.Invoke("CloseTicket", new object[1] { request })[0];
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/FailedUploadPackageFragment",
		ParameterStyle = SoapParameterStyle.Wrapped, RequestNamespace = "http://calnorix.com/",
		ResponseNamespace = "http://calnorix.com/", Use = SoapBindingUse.Literal)]
	public FailedUploadPackageFragmentResponse FailedUploadPackageFragment(
		FailedUploadPackageFragmentRequest request)
	{
		return (FailedUploadPackageFragmentResponse)base.Invoke("FailedUploadPackageFragment",
			new object[1] { request })[0];
	}

	public int LastOutgoingMessageSize
	{
		get
		{
			return lastOutgoingMessageSize;
		}
		private set
		{
			lastOutgoingMessageSize = value;
		}
	}

	public void RecordLastOutgoingMessageSize(int size)
	{
		this.LastOutgoingMessageSize = size;
	}
	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/GetNodesTickets",
		ParameterStyle = SoapParameterStyle.Wrapped, RequestNamespace = "http://calnorix.com/",
		ResponseNamespace = "http://calnorix.com/", Use = SoapBindingUse.Literal)]
	public GetNodesTicketsByCloseTimeResponse GetNodesTickets(
		GetNodesTicketsByCloseTimeRequest request)
	{
		return (GetNodesTicketsByCloseTimeResponse)base.Invoke("GetNodesTickets",
			new object[1] { request })[0];
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/GetOrgTicketUploadState",
		ParameterStyle = SoapParameterStyle.Wrapped, RequestNamespace = "http://calnorix.com/",
		ResponseNamespace = "http://calnorix.com/", Use = SoapBindingUse.Literal)]
	public GetOrganizationUploadStateResponse GetOrgTicketUploadState(
		GetOrganizationUploadStateRequest request)
	{
		return (GetOrganizationUploadStateResponse)base.Invoke("GetOrgTicketUploadState",
			new object[1] { request })[0];
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/ResumeOrganizationTicket",
		ParameterStyle = SoapParameterStyle.Wrapped, RequestNamespace = "http://calnorix.com/",
		ResponseNamespace = "http://calnorix.com/", Use = SoapBindingUse.Literal)]
	public ResumeUploadOrganizationTicketResponse ResumeOrganizationTicket(
		ResumeUploadOrganizationTicketRequest request)
	{
		return (ResumeUploadOrganizationTicketResponse)base.Invoke("ResumeOrganizationTicket",
			new object[1] { request })[0];
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/PerformOrgTicketOperation", ParameterStyle = SoapParameterStyle.Wrapped,
		RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = SoapBindingUse.Literal)]
	public PerformOrgTicketOperationResponse PerformOrgTicketOperation(PerformOrgTicketOperationRequest request)
	{
		return (PerformOrgTicketOperationResponse)base.Invoke("PerformOrgTicketOperation", new object[1] { request })[0];
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/CreateOrganizationTicket",
		ParameterStyle = SoapParameterStyle.Wrapped, RequestNamespace = "http://calnorix.com/",
		ResponseNamespace = "http://calnorix.com/", Use = SoapBindingUse.Literal)]
	public CreateOrganizationPackageUploadTicketResponse CreateOrganizationTicket(
		CreateOrganizationPackageUploadTicketRequest request)
	{
		return (CreateOrganizationPackageUploadTicketResponse)base.Invoke("CreateOrganizationTicket",
			new object[1] { request })[0];
	}

	/// <remarks />
	[SoapDocumentMethod("http://calnorix.com/GetBackupAndZipFolderPath", ParameterStyle = SoapParameterStyle.Wrapped,
		RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/",
		Use = SoapBindingUse.Literal)]
	public string GetBackupAndZipFolderPath()
	{
		return (string)base.Invoke("GetBackupAndZipFolderPath", new object[1])[0];
	}
}
