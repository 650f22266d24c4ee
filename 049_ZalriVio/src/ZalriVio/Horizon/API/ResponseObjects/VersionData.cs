/*
 * Holds a version string nested under a details object.
 */
namespace ZalriVio.Horizon.API.ResponseObjects
{
    public class VersionData
    {
        public Details details { get; set; }
        public class Details
        {
            public string version { get; set; }
        }
    }
}
