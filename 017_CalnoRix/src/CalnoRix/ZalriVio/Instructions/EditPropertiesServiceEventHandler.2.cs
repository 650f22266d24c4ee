namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for the edit service/driver properties action.
    /// </summary>
    public class EditPropertiesServiceEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditPropertiesServiceEventHandler"/> class.
        /// </summary>
        public EditPropertiesServiceEventHandler()
        {
        }

        /// <summary>
        /// Gets a value indicating whether the action component has UI to add one of the atoms to the action container.
        /// </summary>
        /// <returns>A value indicating whether the action component has UI to add one of the atoms to the action container.</returns>
        public override bool HasUIComponent
        {
            // Returning true marks this action as one that shows its own UI component.
            get
            {
                return true;
            }
        }
    }
}
