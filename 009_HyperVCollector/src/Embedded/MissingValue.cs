namespace Embedded
{
    /// <summary>
    /// Stands in a metric's place when its value could not be read (Error) or does not apply to
    /// the object (NotAvailable), so a missing value differs from a real zero.
    /// </summary>
    public sealed class MissingValue
    {
        public static readonly MissingValue Error = new MissingValue("Error");

        public static readonly MissingValue NotAvailable = new MissingValue("NotAvailable");

        private readonly string name;

        private MissingValue(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
