using System.Collections.Generic;
using NvidiaGPUDataCollector.Models;
using NvidiaGPUDataCollector.Queries.Parsers;

namespace NvidiaGPUDataCollector.Queries
{
    /// <summary>
    /// Parses a query's output with the parser it is given and stores the records in the shared
    /// data source under the handler's query type.
    /// </summary>
    public abstract class NvidiaSmiQueryHandlerBase : INvidiaSmiQueryHandler
    {
        private readonly INvidiaSmiDataSourceHandler _dataSourceHandler;
        private readonly INvidiaSmiQueryParser _parser;

        protected NvidiaSmiQueryHandlerBase(INvidiaSmiDataSourceHandler dataSourceHandler, INvidiaSmiQueryParser parser)
        {
            _dataSourceHandler = dataSourceHandler;
            _parser = parser;
        }

        public abstract NvidiaSmiQueryType QueryType { get; }

        public abstract string Query { get; }

        public List<IDataSourceMember> HandleResponse(string response)
        {
            var members = _parser.Parse(response);
            _dataSourceHandler.Update(members, QueryType);
            return members;
        }

        /// <summary>
        /// Nothing to add by default; handlers whose records draw on other queries override it.
        /// </summary>
        public virtual void Enrich()
        {
        }
    }
}
