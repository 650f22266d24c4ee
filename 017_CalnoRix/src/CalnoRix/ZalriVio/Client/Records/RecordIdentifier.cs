namespace CalnoRix.ZalriVio.Client.Records
{
    using System;
    
    /// <summary>Identifier used for a paClient.Common record.</summary>
    public class RecordIdentifier
    {
        protected string toString;
        protected paRecord record;

        /// <summary>Create an identifier from a paClient.Common record.</summary>
        /// <param name="record">The paClient.Common record.</param>
        public RecordIdentifier(paRecord record) { this.record = record; }

        /// <summary>Gets the record.</summary>
        /// <value>Returns the paClient.Common record.</value>
        public paRecord Record { get { return record; } }

        /// <summary>Deconstructs an identifier to a string.</summary>
        /// <returns>Returns the identifier as a string .</returns>
        public override string ToString() {
            // An identifier without a record renders as an empty string, not as null.
            if(record == null)
                return string.Empty;
            return record.ID;
        }
        public virtual Guid GetChannelId() { return record.GetInformationSourceId(); }
        public override int GetHashCode() { return ToString().GetHashCode(); }
        /// <summary>
        /// A plain string with the same ID, in any case, also counts as equal.
        /// </summary>
        public override bool Equals(object obj) { return (string.Compare(ToString(), Convert.ToString(obj), true) == 0); }
    }
}
