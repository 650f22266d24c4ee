/*
 * Holds eight unrelated values in private fields, each exposed through a read-write property whose
 * setter stores the value as given and whose getter returns it unchanged, with no validation or
 * checks between fields.
 */
using System;

namespace ZalriVio.Agent.Configuration.Test.WSB
{
    internal class TriggeredActionRequest
    {
        private string actionId;
        private int recordId;
        private TimeSpan timeout;
        private string targetAgent;
        private string triggerId;
        private string triggerName;
        private string sourceComputer;
        private DateTime startTime;

        /// <summary>
        /// The empty constructor leaves the strings null, the record id at zero, the timeout at
        /// TimeSpan.Zero and the start time at DateTime.MinValue until callers set them.
        /// </summary>
        public TriggeredActionRequest()
        {
        }

        /// <summary>
        /// Null, empty or malformed ids are stored as given, because the setter does no trimming or
        /// format check.
        /// </summary>
        public string ActionId
        {
            get
            {
                return actionId;
            }
            set
            {
                actionId = value;
            }
        }

        public int RecordId
        {
            get
            {
                return recordId;
            }
            set
            {
                recordId = value;
            }
        }

        /// <summary>
        /// Negative or zero spans are accepted here, so any range rule must be enforced by whatever
        /// reads this value.
        /// </summary>
        public TimeSpan Timeout
        {
            get
            {
                return timeout;
            }
            set
            {
                timeout = value;
            }
        }

        public string TargetAgent
        {
            get
            {
                return targetAgent;
            }
            set
            {
                targetAgent = value;
            }
        }

        public string TriggerId
        {
            get
            {
                return triggerId;
            }
            set
            {
                triggerId = value;
            }
        }

        public string TriggerName
        {
            get
            {
                return triggerName;
            }
            set
            {
                triggerName = value;
            }
        }

        public string SourceComputer
        {
            get
            {
                return sourceComputer;
            }
            set
            {
                sourceComputer = value;
            }
        }

        /// <summary>
        /// The stored DateTime keeps the Kind it was given, so local and UTC times are stored
        /// without conversion.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
            }
        }
    }
}
