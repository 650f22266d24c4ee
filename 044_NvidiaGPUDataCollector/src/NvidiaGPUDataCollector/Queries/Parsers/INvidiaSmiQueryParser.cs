/*
 * Contract for turning raw nvidia-smi text output into data source members.
 */
using NvidiaGPUDataCollector.Models;
using System.Collections.Generic;

namespace NvidiaGPUDataCollector.Queries.Parsers
{
    public interface INvidiaSmiQueryParser
    {
        List<IDataSourceMember> Parse(string input);
    }
}
