/*
 * Holds the static string constant that names the free license class.
 */
namespace UserManagement.CheckInData
{
    public class LicenseConsts
    {
        public LicenseConsts()
        {
        }

        public static readonly string Const_PROP_FreeLicenseClass = "A";

    }
}
