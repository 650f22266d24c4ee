/*
 * Response carrying typed data, stamped in UTC when it is created.
 */
using System;

namespace ZalriVio.Horizon.API.Models
{
    public class DataResponse<T> : Response
    {
        private readonly DateTime createdTime = DateTime.UtcNow;

        public DataResponse()
        {
        }

        public DateTime CreatedTime => createdTime;
        public T Data { get; set; }
    }
}
