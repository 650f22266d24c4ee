/*
 * Stores a yes/no request-credentials flag as a repository behavior that round-trips through a
 * numeric string. SetValue parses the string into the flag, StringValue writes it back, and
 * cloning rebuilds a copy from that string.
 */
using System;

using CalnoRix.DrateVio.Lib.Behaviors;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes
{
    public class RequestCredentialsBehavior : BPBehavior
    {
        private bool _requestCredentials;

        public RequestCredentialsBehavior()
        {
        }

        public RequestCredentialsBehavior(string val)
        {
            SetValue(val);
        }

        public override int BehaviorId
        {
            get { return (int) BPBehaviorConsts.RequestCredentials; }
        }

        public bool RequestCredentials
        {
            get { return _requestCredentials; }
            set { _requestCredentials = value; }
        }

        protected override object InternalClone()
        {
            // The copy is rebuilt from the "0"/"1" text, so it gets the same flag value.
            return new RequestCredentialsBehavior(StringValue);
        }


        public override void SetValue(string sVal)
        {
            // Parses to an integer first, so "0" gives false and any other number, such as "2",
            // gives true; text like "true" throws FormatException.
            RequestCredentials = Convert.ToBoolean(Convert.ToInt32(sVal));
        }

        public override string StringValue
        {
            // Writes true as "1" and false as "0", which SetValue reads back to the same flag.
            get { return Convert.ToInt32(RequestCredentials).ToString(); }
        }
    }
}
