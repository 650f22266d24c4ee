namespace UserManagement.DataContracts.cuAttributes
{
    /// <summary>
    /// The same mark as global::cuAttributes.MaxStringLengthAttribute, under the name the contracts
    /// of the store, incidents and private-cloud parts import.
    /// </summary>
    public class MaxStringLengthAttribute : global::cuAttributes.MaxStringLengthAttribute
    {
        public MaxStringLengthAttribute(int length) : base(length) { }
    }
}
