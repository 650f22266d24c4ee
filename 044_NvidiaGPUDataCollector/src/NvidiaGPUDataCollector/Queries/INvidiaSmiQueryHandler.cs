using NvidiaGPUDataCollector.Models;
using System.Collections.Generic;

namespace NvidiaGPUDataCollector.Queries
{
    /// <summary>
    /// Pairs a command string with the parser for its output. ExecuteCommand runs Query and passes
    /// the raw output to HandleResponse.
    /// </summary>
    public interface INvidiaSmiQueryHandler
    {
        /// <summary>
        /// Query type. Helps to identify the query and parse the result.
        /// </summary>
        NvidiaSmiQueryType QueryType { get; }
        /// <summary>
        /// Query to be executed in the NvidiaSmiCli.
        /// </summary>
        string Query { get; }
        /// <summary>
        /// Handle the response from the command execution.
        /// </summary>
        List<IDataSourceMember> HandleResponse(string response);

        /// <summary>
        /// No contract is shown. It is presumably called after HandleResponse to merge results
        /// across query types.
        /// </summary>
        void Enrich();
    }
}
