/*
 * Plain holder for the result of a liveness check: a flag, an HTTP status and a request duration,
 * where the last two are strings kept exactly as the caller sets them.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class IsAliveStatus
    {
        private bool _isAlive;
        private string _httpStatus;
        private string _requestDurationInSeconeds;

        public IsAliveStatus() { }
        public bool IsAlive
        {
            get => _isAlive;
            set => _isAlive = value;
        }
        public string HttpStatus
        {
            get => _httpStatus;
            set => _httpStatus = value;
        }

        /// <summary>
        /// Nothing here parses this value, so its unit and number format are whatever the setter
        /// supplied.
        /// </summary>
        public string RequestDurationInSeconeds
        {
            get => _requestDurationInSeconeds;
            set => _requestDurationInSeconeds = value;
        }
    }
}
