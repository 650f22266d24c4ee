using System;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Xml.Serialization;
using System.ServiceModel;
using CalnoRix.ZalriVio.RealTimeStats;
using CalnoRix.ZalriVio.RealTimeStats.Contracts;
using CalnoRix.Core.WebServices;
using CalnoRix.WebServices;

namespace CalnoRix.ZalriVio.Client.RealTimeStats
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Web.Services.WebServiceBindingAttribute(Name = "RealTimeStatsSoap", Namespace = "http://vendor.example/")]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(CalnoRix.ZalriVio.RealTimeStats.Contracts.RealTimeStatsUploadResponse))]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(CalnoRix.ZalriVio.RealTimeStats.Contracts.RealTimeStatsConfigurationsResponse))]
  [CalnoRix.WebServices.SecureHttpAttribute(Sid = "client", ExtensionType = typeof(CalnoRix.WebServices.ClientEncryptedSessionSoapExtension))]
  public class RealTimeStatsWSClient : CalnoRix.Core.WebServices.StubbornWebClient, IRealTimeStatsService, CalnoRix.WebServices.ITrackSoapMessageSize, CalnoRix.WebServices.IRequireOrganizationPermissions
  {
    private int _LastOutgoingMessageSize;

    public RealTimeStatsWSClient()
    {
      this.UseDefaultCredentials = true;
    }

    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/GetRealTimeStatsConfigurations", RequestNamespace = "http://vendor.example/", ResponseNamespace = "http://vendor.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public RealTimeStatsConfigurationsResponse GetRealTimeStatsConfigurations(RealTimeStatsConfigurationsRequest request)
    {
      try
      {
        object[] results = this.Invoke("GetRealTimeStatsConfigurations", new object[] {
                                                              request });
        return ((RealTimeStatsConfigurationsResponse)results[0]);
      }
      catch (System.Exception)
      {
        return null;
      }
    }

    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/UploadRealTimeStats", RequestNamespace = "http://vendor.example/", ResponseNamespace = "http://vendor.example/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public RealTimeStatsUploadResponse UploadRealTimeStats(RealTimeStatsUploadRequest request)
    {
      try
      {
        object[] results = this.Invoke("UploadRealTimeStats", new object[] {
                  request});
        return ((CalnoRix.ZalriVio.RealTimeStats.Contracts.RealTimeStatsUploadResponse)(results[0]));
      }
      catch (System.Exception)
      {
        return null;
      }
    }
    #region ITrackSoapMessageSize members

    public void RecordLastOutgoingMessageSize(int size)
    {
      LastOutgoingMessageSize = size;
    }

    public int LastOutgoingMessageSize
    {
      get { return _LastOutgoingMessageSize; }
      private set { _LastOutgoingMessageSize = value; }
    }

    #endregion

  }


}
