/*
 * Forwards a trace message unchanged to apiHelperFunctions.OutputDebugString.
 */
using CalnoRix.API;

namespace UserManagement.Helpers
{
    public class cuTrace
    {
        public static void Trace(string str)
        {
            apiHelperFunctions.OutputDebugString(str);
        }
    }
}
