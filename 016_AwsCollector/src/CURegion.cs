/*
 * Pairs a region's service URL with its display name. ToString returns the name, and the copy
 * constructor copies both values.
 */
namespace AwsCollector
{
    public class CURegion
    {
        public CURegion() { }
        public CURegion(CURegion temp)
        {
            this.ServiceUrl = temp.ServiceUrl;
            this.DisplayName = temp.DisplayName;
        }
        public string ServiceUrl { get; set; }
        public string DisplayName { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
