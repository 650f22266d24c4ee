/*
 * Holds one AWS region's service URL and display name, and shows the display name as the object's
 * text.
 */
namespace paConsole.UI.AWS
{
    /// <summary>
    /// Represent AWS region
    /// </summary>
    public class AwsRegion
    {
        public AwsRegion()
        {
        }

        /// <summary>
        /// Copies both properties from an existing region so the copy can be changed on its own.
        /// </summary>
        public AwsRegion(AwsRegion temp)
        {
            ServiceUrl = temp.ServiceUrl;
            DisplayName = temp.DisplayName;
        }

        public string ServiceUrl { get; set; }
        public string DisplayName { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
