/*
 * Pairs a response with a caller-supplied time. The time is fixed at construction, while Data can
 * be replaced.
 */
using System;

namespace ZalriVio.Horizon.API.Models
{
    public class TimedResponse
    {
        private readonly DateTime time;
        public TimedResponse(Response data, DateTime time)
        {
            Data = data;
            this.time = time;
        }

        public Response Data { get; set; }
        public DateTime Time => time;
    }
}
