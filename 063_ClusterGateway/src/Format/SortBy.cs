namespace ClusterGateway.Format;

public class SortBy
{
    public string Field { get; set; }

    public bool Descending { get; set; }
}
