namespace CalnoRix.ZalriVio.Instructions
{
    using CalnoRix.Serialization;

    /// <summary>
    /// This handler adds nothing to the base handler except declaring that it has no UI component.
    /// </summary>
    public class FlushDnsEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlushDnsEventHandler"/> class.
        /// </summary>
        public FlushDnsEventHandler()
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance has UI component.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has UI component; otherwise, <c>false</c>.
        /// </value>
        public override bool HasUIComponent => false;
    }
}
