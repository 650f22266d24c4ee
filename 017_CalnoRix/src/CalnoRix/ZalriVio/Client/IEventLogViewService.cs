namespace CalnoRix.ZalriVio.Client
{
    using System.ServiceModel;
    using ZalriVio.Configuration.Client.EntityFlow;
    using ZalriVio.ConfigurationModels;
    using ZalriVio.ConfigurationModels.Models;
    using ZalriVio.ConfigurationModels.Models.EventLog;
    using ZalriVio.ConfigurationModels.Models.EventLog.Models;
    using ZalriVio.ConfigurationModels.Models.ExportScheduler;
    using ZalriVio.WidgetFramework.Common.DataModel;
    using ModelView;
    using global::ZalriVio.WCFConnector.Engines;
    using Monitor;
    #region Service Interface

    /// <summary>
    /// WCF contract. Only the OperationContract members are exposed to callers.
    /// </summary>
    [ServiceContract]
    public interface IEventLogViewService
    {
        #region Methods

        /// <summary>
        /// Returns the events view.
        /// </summary>
        [OperationContract]
        EventsViewInfo GetEventsView();
        #endregion
    }
    #endregion
}
