/*
 * Pairs an EC2 volume, given to the constructor, with a snapshot that stays null until set.
 */
using Amazon.EC2.Model;

namespace AwsCollector.DataUnits
{
    public class VolumePricing
    {
        public VolumePricing(Volume vol)
        {
            volume = vol;
        }
        public Volume volume { get; set; }
        public Snapshot snapshot { get; set;  }
    }
}
