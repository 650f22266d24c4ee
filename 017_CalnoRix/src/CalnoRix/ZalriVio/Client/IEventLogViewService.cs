/*
 * A WCF service contract with one operation, which returns the events view information.
 */
namespace CalnoRix.ZalriVio.Client
{
    using System.ServiceModel;
    using global::ZalriVio.Configuration.Client.EntityFlow;
    using global::ZalriVio.ConfigurationModels;
    using global::ZalriVio.ConfigurationModels.Models;
    using global::ZalriVio.ConfigurationModels.Models.EventLog;
    using global::ZalriVio.ConfigurationModels.Models.EventLog.Models;
    using global::ZalriVio.ConfigurationModels.Models.ExportScheduler;
    using global::ZalriVio.WidgetFramework.Common.DataModel;
    using ModelView;
    using global::ZalriVio.WCFConnector.Engines;
    using Monitor;
    #region Service Interface

    /// <summary>
    /// ServiceContract and OperationContract let WCF expose this interface as an endpoint.
    /// </summary>
    [ServiceContract]
    public interface IEventLogViewService
    {
        #region Methods

        /// <summary>
        /// Takes no arguments, so the returned view does not depend on any caller input.
        /// </summary>
        [OperationContract]
        EventsViewInfo GetEventsView();
        #endregion
    }
    #endregion
}
