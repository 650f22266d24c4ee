/*
 * Exposes the uploader web-service operations through the same service interfaces as the SOAP
 * client, without holding a long-lived client. Each operation builds a fresh
 * HRUploaderServiceWSClient from the stored address, timeout and the controller's credentials,
 * forwards the request, then copies that client's last outgoing message size into this wrapper
 * before the client is disposed. Only Address, DefaultTimeout and the last recorded size persist
 * between calls.
 */
using System.Web.Services.Protocols;
using CalnoRix.ConfigurationModels;
using CalnoRix.ZalriVio.ClusterUploader;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Core.Services;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Communication;
using CalnoRix.WebServices;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;

public class HRUploaderServiceWSClientWrapper : IClusterUploaderService, IUploaderService, ISupportProxy, ITrackSoapMessageSize, IPrivateCloudUploaderService
{
	private string address;

	private int defaultTimeout;

	private int lastOutgoingMessageSize;

	public HRUploaderServiceWSClientWrapper(string address)
	{
		Address = address;
		// WebClientProtocol.Timeout is in milliseconds, so 100000 gives each call 100 seconds; a
		// later change applies only to clients built after it.
		DefaultTimeout = 100000;
	}

	public string Address
	{
		get
		{
			return address;
		}
		private set
		{
			address = value;
		}
	}

	public int DefaultTimeout
	{
		get
		{
			return defaultTimeout;
		}
		set
		{
			defaultTimeout = value;
		}
	}

	/// <summary>
	/// Sets Url before UseDefaultCredentials because the client's Url setter can clear default
	/// credentials when moving off a local-host URL unless they were set explicitly. Setting them
	/// afterwards marks them explicit. Assigning Credentials last replaces the default credentials,
	/// so configured service credentials take precedence.
	/// </summary>
	private HRUploaderServiceWSClient GetClient()
	{
		var hrUploaderServiceSoapClient = new HRUploaderServiceWSClient();
		hrUploaderServiceSoapClient.Url = Address;
		hrUploaderServiceSoapClient.UseDefaultCredentials = true;
		((WebClientProtocol)hrUploaderServiceSoapClient).Timeout = DefaultTimeout;
		// When the controller has no service credentials, the client keeps the process's default
		// credentials.
		if (((IWebServicesController)WebServicesController.Controller).ServiceCredentials != null)
		{
			((WebClientProtocol)hrUploaderServiceSoapClient).Credentials = ((IWebServicesController)WebServicesController.Controller).ServiceCredentials;
		}

		return hrUploaderServiceSoapClient;
	}

	public void RefreshProxy(ProxySettings settings)
	{
	}

	public CreatePackageUploadTicketResponse CreatePackageUploadTicket(CreatePackageUploadTicketRequest request)
	{
		// The using declaration disposes the client at the end of the method, after the finally
		// block below has read its message size.
		using var client = this.GetClient();

		try
		{
			return client.CreatePackageUploadTicket(request);
		}
		finally
		{
			// Runs on success and on exception, so the size reflects the attempted call. A fresh
			// client reports 0 unless it recorded a size during this call.
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	public UploadPackageFragmentResponse UploadPackageFragment(UploadPackageFragmentRequest request)
	{
		using var client = GetClient();
		try
		{
			return client.UploadPackageFragment(request);
		}
		finally
		{
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	public ResumeUploaderResponse ResumeUploader(ResumeUploaderRequest request)
	{
		using var client = GetClient();
		try
		{
			return client.ResumeUploader(request);
		}
		finally
		{
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	public UploaderBaseResponse CheckConnection(UploaderBaseRequest request)
	{
		using var client = GetClient();
		try
		{
			return client.CheckConnection(request);
		}
		finally
		{
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	public GetSchemaResponse GetSchema(GetSchemaRequest request)
	{
		using var client = GetClient();
		try
		{
			return client.GetSchema(request);
		}
		finally
		{
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	public CloseTicketResponse CloseTicket(CloseTicketRequest request)
	{
		using var client = GetClient();
		try
		{
			return client.CloseTicket(request);
		}
		finally
		{
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	public FailedUploadPackageFragmentResponse FailedUploadPackageFragment(FailedUploadPackageFragmentRequest request)
	{
		using var client = GetClient();
		try
		{
			return client.FailedUploadPackageFragment(request);
		}
		finally
		{
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	/// <summary>
	/// The wrapper's size comes only from the inner client after each call, so calls made here
	/// leave LastOutgoingMessageSize unchanged.
	/// </summary>
	public void RecordLastOutgoingMessageSize(int size)
	{
	}

	/// <summary>
	/// Holds the size from the most recently finished call on this wrapper, or 0 before any call.
	/// </summary>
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

	public override string ToString()
	{
		// For Address "x" this yields "WS - x".
		return $"WS - {Address}";
	}

	public GetNodesTicketsByCloseTimeResponse GetNodesTickets(GetNodesTicketsByCloseTimeRequest request)
	{
		using var client = GetClient();
		try
		{
			return client.GetNodesTickets(request);
		}
		finally
		{
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	public GetOrganizationUploadStateResponse GetOrgTicketUploadState(GetOrganizationUploadStateRequest request)
	{
		using var client = GetClient();
		try
		{
			return client.GetOrgTicketUploadState(request);
		}
		finally
		{
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	public PerformOrgTicketOperationResponse PerformOrgTicketOperation(PerformOrgTicketOperationRequest request)
	{
		using var client = GetClient();
		try
		{
			return client.PerformOrgTicketOperation(request);
		}
		finally
		{
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	public CreateOrganizationPackageUploadTicketResponse CreateOrganizationTicket(CreateOrganizationPackageUploadTicketRequest request)
	{
		using var client = GetClient();
		try
		{
			return client.CreateOrganizationTicket(request);
		}
		finally
		{
			LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	public ResumeUploadOrganizationTicketResponse ResumeOrganizationTicket(ResumeUploadOrganizationTicketRequest request)
	{
		using var client = this.GetClient();
		try
		{
			return client.ResumeOrganizationTicket(request);
		}
		finally
		{
			this.LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}

	/// <summary>
	/// Takes no request; the inner client sends a single null argument for this operation.
	/// </summary>
	public string GetBackupAndZipFolderPath()
	{
		using var client = this.GetClient();
		try
		{
			return client.GetBackupAndZipFolderPath();
		}
		finally
		{
			this.LastOutgoingMessageSize = client.LastOutgoingMessageSize;
		}
	}
}
