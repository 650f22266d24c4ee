using System.Collections.Generic;

namespace ZalriVio.Horizon.API.Models
{
    /// <summary>
    /// One page of a list query. The server answers each page as a JSON array; whether more pages
    /// follow comes in a response header, not in the page.
    /// </summary>
    public class Page<T> : List<T>
    {
        public IEnumerable<T> items => this;
    }
}
