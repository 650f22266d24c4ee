/*
 * Pairs a dashboard operation request with its paAction reply: a caller creates the request, sets
 * Provider and OpeationRequest, then blocks in Wait until another thread calls SetRespone or the
 * timeout runs out.
 */
using CalnoRix.ZalriVio.Instructions;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.Controllers
{
    public class ZalriVioDashboardRequest
    {
        private static uint _idNumber = 0;
        private ManualResetEvent _resEvent;
        private uint _id;
        private paAction _result;
        private object _provider;
        private object _request;

        public ZalriVioDashboardRequest()
        {
            this._resEvent = new ManualResetEvent(false);
            lock (_object)
            {
                // The counter is static and shared, and the lock stops concurrent constructors
                // from getting the same Id. The first request gets 1.
                this._id = ++_idNumber;
            }

        }


        private static object _object = new object();
        public uint Id
        {
            get
            {
                return this._id;
            }
        }

        public paAction Result
        {
            get
            {
                return this._result;
            }
        }

        public object Provider { get => _provider; set => _provider = value; }
        public object OpeationRequest { get => _request; set => _request = value; }

        public bool Wait(int milliSecondsTimeout)
        {
            return this._resEvent.WaitOne(milliSecondsTimeout, false);
        }
        public void SetRespone(paAction action)
        {
            this._result = action;
            // The result is stored before the signal, so a woken waiter reads it. The event is
            // never reset, so any later Wait returns true at once.
            this._resEvent.Set();
        }
    }
}
