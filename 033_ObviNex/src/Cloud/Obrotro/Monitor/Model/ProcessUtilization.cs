/*
 * Holds one sample of a process's CPU and memory percentages at a collection time, as mutable
 * state with pass-through properties. The static factory sets the four measured values, and the
 * machine id and the two related objects are assigned separately.
 */
using System;

namespace Cloud.Obrotro.Monitor.Model
{
    public class ProcessUtilization
    {
        /// <summary>
        /// Nullable and not set by the factory, so a new sample has no machine until the caller
        /// assigns one.
        /// </summary>
        private System.Nullable<System.Guid> _machineId;
    
        private System.DateTimeOffset _collectedDate;
    
        private int _processKey;
    
        /// <summary>
        /// Stored as given; no range such as 0 to 100 is enforced here.
        /// </summary>
        private double _percentCpu;
    
        private double _percentMemory;
    
        private ProcessInfo _processInfo;
    
        private Machine _machine;

        public ProcessUtilization()
        {
    	}
        /// <summary>
        /// The class has no id field, so the values set here plus MachineId are all that describe a
        /// sample.
        /// </summary>
        public static ProcessUtilization CreateProcessUtilization(System.DateTimeOffset collectedDate, int processKey, double percentCpu, double percentMemory)
        { 
    		return new ProcessUtilization()
            {
                CollectedDate = collectedDate
                    ,ProcessKey = processKey
                    ,PercentCpu = percentCpu
                    ,PercentMemory = percentMemory
            };
        }
        public System.Nullable<System.Guid> MachineId 
        { 
            get { return this._machineId; }
            set { this._machineId = value; }
        }
    
        public System.DateTimeOffset CollectedDate 
        { 
            get { return this._collectedDate; }
            set { this._collectedDate = value; }
        }
    
        public int ProcessKey 
        { 
            get { return this._processKey; }
            set { this._processKey = value; }
        }
    
        public double PercentCpu 
        { 
            get { return this._percentCpu; }
            set { this._percentCpu = value; }
        }
    
        public double PercentMemory 
        { 
            get { return this._percentMemory; }
            set { this._percentMemory = value; }
        }
    
        public ProcessInfo ProcessInfo
        {
            get { return this._processInfo; }
            set { this._processInfo = value; }
        }
    
        /// <summary>
        /// Independent of MachineId: assigning one does not update the other.
        /// </summary>
        public Machine Machine
        {
            get { return this._machine; }
            set { this._machine = value; }
        }
    }
}
