/*
 * Generic message holder implementing IMessage<T>: a status code, a payload of type T and a
 * request id, each stored in a private field and exposed through a plain read/write property.
 */
namespace ZalriVio.WebSocket
{
    public class SimpleMessage<T> : IMessage<T>
    {
        /// <summary>
        /// Defaults to 0 until set, and no range check is applied.
        /// </summary>
        private int _statusCode;
        private T _payload;
        private string _requestId;

        public SimpleMessage()
        {

        }

        public int statusCode
        {
            get
            {
                return _statusCode;
            }
            set
            {
                _statusCode = value;
            }
        }

        public T payload
        {
            get
            {
                return _payload;
            }
            set
            {
                _payload = value;
            }
        }

        public string requestId
        {
            get
            {
                return _requestId;
            }
            set
            {
                _requestId = value;
            }
        }


    }
}
