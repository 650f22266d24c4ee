using System;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.UpdatePolicies;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters
{
    /// <summary>
    /// Simple field data updater that handles basic value updates with need-update policy enforcement
    /// </summary>
    public class SimpleFieldDataUpdater : IFieldDataUpdater
    {
        #region Constructors

        /// <summary>
        /// UpdatePolicy must be assigned before TryUpdate is used, or the policy call throws
        /// NullReferenceException.
        /// </summary>
        public SimpleFieldDataUpdater()
        {
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the simple field data updater type identifier
        /// </summary>
        public virtual DataUpdaterEnum DataUpdaterType => DataUpdaterEnum.Simple;

        /// <summary>
        /// Gets or sets the policy that determines when field data updates are necessary
        /// </summary>
        public INeedUpdatePolicy UpdatePolicy { get => _updatePolicy; set => _updatePolicy = value; }

        /// <summary>
        /// Extracts summarized data from a field data
        /// </summary>
        /// <param name="timedData">The timed data containing session timing information (unused in base implementation)</param>
        /// <param name="currField">The current field data to be processed</param>
        /// <param name="updateTime">The timestamp of the update (unused in base implementation)</param>
        /// <returns>A cloned copy of the field data in its base state</returns>
        public virtual IFieldData GetSummarizedFieldData(ITimedData timedData, IFieldData currField, DateTime updateTime)
        {
            // A clone is returned so that callers cannot mutate the live field.
            return (IFieldData)currField.Clone();
        }

        /// <summary>
        /// Aligns the field data to its base state. In the base implementation, no alignment is performed.
        /// </summary>
        /// <param name="fieldData">The field data to be aligned (unused in base implementation)</param>
        public virtual void AlignData(IFieldData fieldData)
        {
            // no-op
        }

        /// <summary>
        /// Updates the field data with a new value when the update policy requires it.
        /// </summary>
        /// <param name="timedData">The timed data containing session timing information</param>
        /// <param name="currField">The current field data to be updated</param>
        /// <param name="updatedValue">The new value to apply to the field data</param>
        /// <param name="updateTime">The timestamp of when the update occurred</param>
        /// <param name="eventType">The type of event causing this update</param>
        /// <returns>Always true</returns>
        public virtual bool TryUpdate(ITimedData timedData,
                                                IFieldData currField,
                                                object updatedValue,
                                                DateTime updateTime,
                                                EventTypeEnum eventType)
        {
            // The policy alone decides whether Value is replaced; timedData supplies only the
            // session start.
            if (UpdatePolicy.IsNeedUpdate(timedData.StartTime,
                                             currField,
                                             updatedValue,
                                             updateTime,
                                             eventType))
            {
                currField.Value = updatedValue;
            }
            // Returns true even when the policy rejected the value, so the result does not show
            // whether Value changed.
            return true;
        }

        #endregion

        #region Fields

        private INeedUpdatePolicy _updatePolicy;

        private static readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders.SimpleFieldDataUpdater");

        #endregion
    }
}
