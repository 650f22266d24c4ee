/*
 * Builds HTTPS URLs from a host, a path with an optional query, and extra parameters held in one
 * dictionary that every URL call reads. A positive page size adds size up front, and GetPageUrl
 * sets page before building.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class QueryBuilder
    {
        private readonly string _url;
        private readonly bool _isPaginated;
        private readonly Dictionary<string, string> _query = new Dictionary<string, string>();
        private bool _hasQuery;

        public QueryBuilder(string host, string query, int pageSize = 0)
        {
            if (string.IsNullOrWhiteSpace(host))
            {
                throw new ArgumentNullException(nameof(host));
            }

            _url = $"https://{host}{query}";
            // If a '?' is already present, extra parameters join with '&' instead of '?'.
            _hasQuery = _url.Contains("?");
            _isPaginated = pageSize > 0;

            if (_isPaginated)
            {
                this.AddQuery("size", pageSize.ToString());
            }
        }

        public QueryBuilder AddQuery(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return this;
            }

            // A null value is kept as an empty string, yielding "key=". Repeating a key replaces
            // its value.
            if (value == null)
            {
                this._query[key] = string.Empty;
            }
            else
            {
                this._query[key] = value;
            }

            return this;
        }

        /// <summary>
        /// Returns a url for a specific page
        /// </summary>
        public string GetPageUrl(int page)
        {
            if (!_isPaginated) return GetUrl();
            // The page stays stored, so a later GetUrl still includes it. With size 50, page 2
            // adds size=50 and page=2.
            this.AddQuery("page", page.ToString());
            return GetUrl();
        }

        public string GetUrl()
        {
            var parameters = string.Join("&", this._query.Select(x => $"{Uri.EscapeDataString(x.Key)}={Uri.EscapeDataString(x.Value)}"));

            if (string.IsNullOrEmpty(parameters))
            {
                return this._url;
            }

            if (!_hasQuery)
            {
                return $"{this._url}?{parameters}";
            }

            return $"{this._url}&{parameters}";
        }        
    }
}
