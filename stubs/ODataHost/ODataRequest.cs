// Stand-in for the hosts reached over HTTP (see ODataServer): one request as the server received it.
using System;
using System.Collections.Specialized;
using System.Web;

namespace ODataHost
{
    public class ODataRequest
    {
        public ODataRequest(string method, Uri url, string authorization, string body)
        {
            Method = method;
            Url = url;
            Authorization = authorization;
            Body = body;
        }

        public string Method { get; }

        public Uri Url { get; }

        public string Path => Url.AbsolutePath;

        public NameValueCollection Query => HttpUtility.ParseQueryString(Url.Query);

        public string Authorization { get; }

        public string Body { get; }
    }
}
