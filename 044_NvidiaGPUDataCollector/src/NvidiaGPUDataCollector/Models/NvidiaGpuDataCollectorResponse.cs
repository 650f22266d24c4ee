/*
 * Carries one collection run's outcome: success flag, error text, collected data, timestamp and
 * elapsed duration.
 */
using System;

namespace NvidiaGPUDataCollector.Models
{
    public class NvidiaGpuDataCollectorResponse
    {
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
        public IDataSource Data { get; set; }
        public DateTime Timestamp { get; set; }
        public TimeSpan Duration { get; set; }
    }
}
