/*
 * Models an STA entry that belongs to a named gateway, with an UP or DOWN state, an auth id and a
 * management address. Identity appends "@" and the gateway name to the base identity. UpdateRecord
 * copies all four fields from another STA in place.
 */
namespace NetScaler
{
    public enum STAState
    {
        UP,
        DOWN
    }

    public class STA : NetScalerRecord
    {
        private string _gatewayName;
        /// <summary>
        /// This defaults to UP, the enum's first member, until it is assigned.
        /// </summary>
        private STAState _state;
        private string _authId;
        private string _managementIP;

        public STA()
        {

        }

        public string GatewayName
        {
            get
            {
                return this._gatewayName;
            }

            set
            {
                this._gatewayName = value;
            }
        }
        
        public STAState State
        {
            get
            {
                return this._state;
            }

            set
            {
                this._state = value;
            }
        }

        public string AuthId
        {
            get
            {
                return this._authId;
            }

            set
            {
                this._authId = value;
            }
        }
        
        public string ManagementIP
        {
            get
            {
                return this._managementIP;
            }

            set
            {
                this._managementIP = value;
            }
        }

        public override NetScalerType NetScalerType
        {
            get
            {
                return NetScalerType.STA;
            }
        }

        /// <summary>
        /// For example, a base identity "sta1" with GatewayName "gw" gives "sta1@gw". A null
        /// GatewayName gives "sta1@", because concatenation treats null as empty.
        /// </summary>
        public override string Identity
        {
            get
            {
                return base.Identity + "@" + this.GatewayName;
            }
        }

        public override void UpdateRecord(NetScalerRecord record)
        {
            // Any record that is not an STA gives null here, so the update is skipped.
            STA stream = record as STA;
            if (null == stream)
                return;

            GatewayName = stream.GatewayName;
            State = stream.State;
            AuthId = stream.AuthId;
            ManagementIP = stream.ManagementIP;
            
        }
    }


}
