/*
 * Wraps an HTTP call passed as a delegate, tagged with its entity type and URI, and exposes call
 * statistics for each entity type.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ObviNex.API.Model;
using ObviNex.API.MonitorData;

namespace ObviNex.API.HttpCallDecorators
{
    public interface IHttpCallDecorator
    {
        Task<HttpResponseMessage> Decorate(Func<Task<HttpResponseMessage>> action, EntityType entityType, string uri);

        IReadOnlyDictionary<EntityType, HttpCallsStat> Stats { get; }
    }
}
