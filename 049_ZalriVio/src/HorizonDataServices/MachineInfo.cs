/*
 * Holds a path and two operating-system strings for a machine as a plain mutable bag. No property
 * validates its value, and each getter and setter reads or writes its backing field directly.
 */
namespace HorizonDataServices
{
    internal class MachineInfo
    {

        private string path;
        private string operatingSystemDisplayName;
        private string operatingSystem;

        public MachineInfo()
        {
        }

        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }

        public string OperatingSystemDisplayName
        {
            get { return this.operatingSystemDisplayName; }
            set { this.operatingSystemDisplayName = value; }
        }

        public string OperatingSystem
        {
            get { return this.operatingSystem; }
            set { this.operatingSystem = value; }
        }
    }

}
