/*
 * Holds one per-day summary of a process's CPU and memory use, with an average and a peak for
 * each, keyed by date and process key. It also has a nullable machine id and two related objects.
 * Properties pass straight through to their fields. The static factory fills the six scalar
 * values, and the machine id and related objects stay unset until assigned.
 */
using System;

namespace Cloud.Obrotro.Monitor.Model
{
    public class ProcessUtilizationDaySummary
    {
        /// <summary>
        /// Nullable, so a day summary can be built with no machine; the factory leaves it null.
        /// </summary>
        private System.Nullable<System.Guid> _machineId;
    
        private System.DateTimeOffset _summaryDate;
    
        private int _processKey;
    
        /// <summary>
        /// Average and peak are stored as given; nothing here computes them or keeps the peak at
        /// least as large as the average.
        /// </summary>
        private double _avgPercentCpu;
    
        private double _peakPercentCpu;
    
        private double _avgPercentMemory;
    
        private double _peakPercentMemory;
    
        private ProcessInfo _processInfo;
    
        private Machine _machine;

        public ProcessUtilizationDaySummary()
        {
    	}
        /// <summary>
        /// The initializer runs after the empty constructor, so the returned object has MachineId,
        /// ProcessInfo and Machine all null.
        /// </summary>
        public static ProcessUtilizationDaySummary CreateProcessUtilizationDaySummary(System.DateTimeOffset summaryDate, int processKey, double avgPercentCpu, double peakPercentCpu, double avgPercentMemory, double peakPercentMemory)
        { 
    		return new ProcessUtilizationDaySummary()
            {
                SummaryDate = summaryDate
                    ,ProcessKey = processKey
                    ,AvgPercentCpu = avgPercentCpu
                    ,PeakPercentCpu = peakPercentCpu
                    ,AvgPercentMemory = avgPercentMemory
                    ,PeakPercentMemory = peakPercentMemory
            };
        }
        public System.Nullable<System.Guid> MachineId 
        { 
            get { return this._machineId; }
            set { this._machineId = value; }
        }
    
        public System.DateTimeOffset SummaryDate 
        { 
            get { return this._summaryDate; }
            set { this._summaryDate = value; }
        }
    
        public int ProcessKey 
        { 
            get { return this._processKey; }
            set { this._processKey = value; }
        }
    
        public double AvgPercentCpu 
        { 
            get { return this._avgPercentCpu; }
            set { this._avgPercentCpu = value; }
        }
    
        public double PeakPercentCpu 
        { 
            get { return this._peakPercentCpu; }
            set { this._peakPercentCpu = value; }
        }
    
        public double AvgPercentMemory 
        { 
            get { return this._avgPercentMemory; }
            set { this._avgPercentMemory = value; }
        }
    
        public double PeakPercentMemory 
        { 
            get { return this._peakPercentMemory; }
            set { this._peakPercentMemory = value; }
        }
    
        public ProcessInfo ProcessInfo
        {
            get { return this._processInfo; }
            set { this._processInfo = value; }
        }
    
        /// <summary>
        /// Separate from MachineId; the class never brings the id and this reference into step.
        /// </summary>
        public Machine Machine
        {
            get { return this._machine; }
            set { this._machine = value; }
        }
    }
}
