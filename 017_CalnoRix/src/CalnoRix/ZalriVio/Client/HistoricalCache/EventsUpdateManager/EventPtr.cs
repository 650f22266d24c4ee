/*
 * Pairs a timestamp and a computer ID with a PipePtr in a plain mutable holder whose constructor
 * sets all three through the properties.
 */
using CalnoRix.ZalriVio.Client.Cache.ConsoleActivity.MemoryPipeObjects;
using System;

namespace CalnoRix.ZalriVio.Client.HistoricalCache.EventsUpdateManager
{
    public class EventPtr
    {
        DateTime time;
        string computerId;
        PipePtr ptr;

        public EventPtr(DateTime time, string computerId, PipePtr pipePtr)
        {
            this.Time = time;
            this.ComputerId = computerId;
            this.Ptr = pipePtr;
        }

        public DateTime Time { get => time; set => time = value; }
        public string ComputerId { get => computerId; set => computerId = value; }
        public PipePtr Ptr { get => ptr; set => ptr = value; }
    }
}
