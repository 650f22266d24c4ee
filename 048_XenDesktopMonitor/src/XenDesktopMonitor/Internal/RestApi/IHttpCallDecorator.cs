/*
 * Declares a wrapper for HTTP calls. Decorate runs the supplied request function for an entity
 * type and URI. Stats exposes an HttpCallsStat per EntityType, and ResetStats resets them.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CommonLibrary.RestApi;

namespace XenDesktopMonitor.Internal.RestApi
{
    interface IHttpCallDecorator
    {
        Task<HttpResponseMessage> Decorate( Func<Task<HttpResponseMessage>> action, EntityType entityType, string uri );
        IReadOnlyDictionary<EntityType, HttpCallsStat> Stats { get; }
        void ResetStats();
    }
}
