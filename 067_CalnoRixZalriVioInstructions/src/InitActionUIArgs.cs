
namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Carries the property bag handed to an action UI component when it is initialized; the
    /// parameterless constructor leaves PropertyBag null.
    /// </summary>
    public class InitActionUIArgs
    {
        /// <summary>
        /// Gets or sets the property bag.
        /// </summary>
        /// <value>
        /// The property bag.
        /// </value>
        public ActionPropertyBag PropertyBag { get; set;}

        /// <summary>
        /// Initializes a new instance of the <see cref="InitActionUIArgs"/> class.
        /// </summary>
        public InitActionUIArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InitActionUIArgs"/> class.
        /// </summary>
        /// <param name="propertyBag">The property bag.</param>
        public InitActionUIArgs(ActionPropertyBag propertyBag)
        {
            PropertyBag = propertyBag;
        }
    }
}
