using System;

namespace ClusterGateway.Format;

/// <summary>
/// Reads from a query what the gateway needs to run it: paging, sort, partitions and caching.
/// </summary>
public interface IQueryFormatReader<TQuery>
{
    SortBy GetSortByPolicy(TQuery query);
    int GetQueryOffset(TQuery query);
    int GetQuerySize(TQuery query);
    bool IsExport(TQuery query);
    bool IsPrimaryKeyCondition(TQuery query);
    TQuery MarkAsSingleNode(TQuery query);
    bool SinglePartition(TQuery query);
    DataLossOptions ReadDataLossOptions(TQuery query);
    string ReadExpectedPartition(TQuery query);
    string ReadQueryCacheIdentifier(TQuery query);
    string GetRequestId(TQuery query);
    SubDriverMode GetSubDriverMode(TQuery query);
    TimeSpan GetMaxCacheAge(TQuery query);
    bool IsContinualQuery(TQuery query);
    bool IncludeNodeId(TQuery query);
}
