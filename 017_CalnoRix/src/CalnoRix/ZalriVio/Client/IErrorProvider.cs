using CalnoRix.ZalriVio.BusinessLogic;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Represents a component that maps errors and provides information relative to the component
    /// </summary>
    public interface IErrorProvider
    {
        #region Properties

        /// <summary>
        /// Gets and sets the instance of <see cref="MonitorErrorsBuffer"/>
        /// </summary>
        MonitorErrorsBuffer ErrorBuffer { get; set; }
        
        /// <summary>
        /// sets an error flag
        /// </summary>
        /// <param name="errorFlags"></param>
        /// <param name="val"></param>
        void SetErrorFlag(MonitorErrorFlags errorFlags, bool val);

        /// <summary>
        /// sets an warning flag
        /// </summary>
        /// <param name="warningFlags"></param>
        /// <param name="val"></param>
        void SetWarningFlag(MonitorWarningFlags warningFlags, bool val);

        /// <summary>
        /// Flags currently set through SetWarningFlag.
        /// </summary>
        MonitorWarningFlags WarningFlags { get; }

        /// <summary>
        /// Flags currently set through SetErrorFlag.
        /// </summary>
        MonitorErrorFlags ErrorFlags { get; }
        #endregion
    }
}
