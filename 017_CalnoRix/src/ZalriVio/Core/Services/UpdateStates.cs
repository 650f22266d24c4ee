/*
 * Exposes the update state names Created, Faulted and Disposed as read-only string properties,
 * each returning a fixed literal.
 */
namespace ZalriVio.Core.Services
{
    static class UpdateStates
    {
        public static string Created
        {
            get
            {
                return "Created";
            }
        }

        public static string Faulted
        {
            get
            {
                return "Faulted";
            }
        }

        public static string Disposed
        {
            get
            {
                return "Disposed";
            }
        }
    }
}
