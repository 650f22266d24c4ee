/*
 * Holds the name of the field that carries a custom sort value.
 */
namespace ClusterGateway;

public static class FieldNames
{
    public static string CustomSortValueFieldName => "__sortValue__";
}
