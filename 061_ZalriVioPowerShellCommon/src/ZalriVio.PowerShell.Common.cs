/*
 * Shared enums and WCF service contracts for the PowerShell layer: output format and sort
 * direction, a remoting contract, and a query monitor service contract.
 */
using System;
using System.ServiceModel;
using ZalriVio.PowerShell.Common.ApiToken;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.NortaLor.Data;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.Common
{
	public enum FormatType : int
	{
		Csv = 0,
		Json = 1,
	}

    [ServiceContract]
	public interface IZalriVioRemoting
    {
        [OperationContract]
        ZalriVioServiceContent GetServiceContent();

        [OperationContract]
        void OpenService(ZalriVioServiceDescriptor desc);

        [OperationContract]
        ZalriVioServiceDescriptor GetService(string serviceType);

        /// <summary>
        /// Open, Register and GetService&lt;T&gt; lack OperationContract, so WCF does not expose
        /// them as service operations; they are local interface members only.
        /// </summary>
        void Open();

        void Register(Type serviceType, object service);

        T GetService<T>();

    }

    [ServiceContract]
    public interface IQueryMonitorService : IPowershellService
    {

        [OperationContract]
        [SensitiveMethod]
        MonitorQueryResponse ExecuteQuery(MonitorQueryRequest queryRequest);

        /// <summary>
        /// Takes the same request type as ExecuteQuery but lacks its SensitiveMethod marker.
        /// </summary>
        [OperationContract]
        MonitorQueryResponse GetRunningActions(MonitorQueryRequest query);
    }
}

namespace ZalriVio.PowerShell.Common
{
	/// <summary>
	/// Asc is 0, so it is also the default value.
	/// </summary>
	public enum SortDirection : int
    {
        Asc = 0,

        Desc = 1,
    }
}
