/*
 * Holds a name and description pair as plain settable strings.
 */
namespace CalnoRix.Common.EmailTypes
{
    public class SBAPermissions
    {
        public string SBAName { get; set; }

        public string SBADescription { get; set; }
    }
}
