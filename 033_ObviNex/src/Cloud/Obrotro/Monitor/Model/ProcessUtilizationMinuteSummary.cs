/*
 * Holds one per-minute summary of a process's CPU and memory use, with an average and a peak for
 * each, keyed by date and process key. It is built like the hour and day summaries. Each property
 * forwards to its field without checks. The static factory fills the scalar figures, and the
 * nullable machine id and the two related objects are left for the caller.
 */
using System;

namespace Cloud.Obrotro.Monitor.Model
{
    public class ProcessUtilizationMinuteSummary
    {
        /// <summary>
        /// Nullable, and the factory does not set it, so a minute summary starts without a machine.
        /// </summary>
        private System.Nullable<System.Guid> _machineId;
    
        private System.DateTimeOffset _summaryDate;
    
        private int _processKey;
    
        private double _avgPercentCpu;
    
        /// <summary>
        /// Peak values are stored as given; nothing here compares them with the matching averages.
        /// </summary>
        private double _peakPercentCpu;
    
        private double _avgPercentMemory;
    
        private double _peakPercentMemory;
    
        private ProcessInfo _processInfo;
    
        private Machine _machine;

        public ProcessUtilizationMinuteSummary()
        {
    	}
        /// <summary>
        /// The object initializer runs after the parameterless constructor; every argument lands in
        /// its property, and MachineId, ProcessInfo and Machine stay null.
        /// </summary>
        public static ProcessUtilizationMinuteSummary CreateProcessUtilizationMinuteSummary(System.DateTimeOffset summaryDate, int processKey, double avgPercentCpu, double peakPercentCpu, double avgPercentMemory, double peakPercentMemory)
        { 
    		return new ProcessUtilizationMinuteSummary()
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
        /// Not kept in step with MachineId; a caller that sets one and not the other leaves them
        /// disagreeing.
        /// </summary>
        public Machine Machine
        {
            get { return this._machine; }
            set { this._machine = value; }
        }
    }
}
