namespace CalnoRix.ZalriVio.Performance
{
    /// <summary>
    /// Reading is the address count, and the Tag holds the designated count from the database.
    /// </summary>
    public class DNSAddressesPerfCounter : ReverseSeverityPerfCounter
    {
        public DNSAddressesPerfCounter()
            : base()
        {
            // Scale should be 0 (no address / disconnected) or 1 (number of addresses in our database)
            MaxScale = 1f;
        }

        // This ratio will act as percentange - number of addresses / designated addresses in our database
        public float Ratio
        {
            get
            {
                float numOfAddresses = this.fCurrentValue;

                // A missing, non-numeric or zero Tag yields the raw count. Example: 3 addresses
                // with Tag "4" gives 0.75.
                if ((!int.TryParse(this.Tag, out int designatedAddresses)) ||
                    (designatedAddresses == 0))
                    return numOfAddresses;
                else
                    return numOfAddresses / designatedAddresses;
            }
        }
    }
}
