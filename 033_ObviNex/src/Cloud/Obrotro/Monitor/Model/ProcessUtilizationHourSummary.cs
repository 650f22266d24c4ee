/*
 * Holds one per-hour summary of a process's CPU and memory use, with an average and a peak for
 * each, keyed by date and process key. It has the same shape as the day and minute summaries.
 * Every property is a plain field pass-through. The static factory sets the date, key and four
 * figures, and the nullable machine id and both related objects are assigned afterwards.
 */
using System;

namespace Cloud.Obrotro.Monitor.Model
{
    public class ProcessUtilizationHourSummary
    {
        /// <summary>
        /// Nullable and skipped by the factory, so it stays null until a caller sets it.
        /// </summary>
        private System.Nullable<System.Guid> _machineId;
    
        private System.DateTimeOffset _summaryDate;
    
        private int _processKey;
    
        /// <summary>
        /// The four percentage fields are only stored; no averaging, peak tracking or range check
        /// happens in this class.
        /// </summary>
        private double _avgPercentCpu;
    
        private double _peakPercentCpu;
    
        private double _avgPercentMemory;
    
        private double _peakPercentMemory;
    
        private ProcessInfo _processInfo;
    
        private Machine _machine;

        public ProcessUtilizationHourSummary()
        {
    	}
        /// <summary>
        /// Sets the six scalar values through the property setters after the empty constructor
        /// runs; MachineId, ProcessInfo and Machine remain null on the returned object.
        /// </summary>
        public static ProcessUtilizationHourSummary CreateProcessUtilizationHourSummary(System.DateTimeOffset summaryDate, int processKey, double avgPercentCpu, double peakPercentCpu, double avgPercentMemory, double peakPercentMemory)
        { 
    		return new ProcessUtilizationHourSummary()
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
        /// Kept apart from MachineId: setting this reference does not change the id, nor the
        /// reverse.
        /// </summary>
        public Machine Machine
        {
            get { return this._machine; }
            set { this._machine = value; }
        }
    }
}
