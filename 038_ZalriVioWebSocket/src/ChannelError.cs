/*
 * Holds an error reported for a channel: a channel type string and an error value of any type,
 * each kept in a backing field behind a read/write property and null until set.
 */
using System;

namespace ZalriVio.WebSocket
{
    public class ChannelError
    {
        private string _ChannelType;
        private Object _Error;

        public ChannelError()
        {

        }

        public string ChannelType
        {
            get
            {
                return _ChannelType;
            }
            set
            {
                _ChannelType = value;
            }
        }

        /// <summary>
        /// Typed as Object, so readers must check or cast the runtime type themselves.
        /// </summary>
        public Object Error
        {
            get
            {
                return _Error;
            }
            set
            {
                _Error = value;
            }

        }


    }

}
