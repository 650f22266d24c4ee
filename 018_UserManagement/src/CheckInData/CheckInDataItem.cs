namespace UserManagement.CheckInData
{
    /// <summary>
    /// One named value of the check-in data, at its position in the check-in record. Each kind of
    /// item parses what it is given into its own type.
    /// </summary>
    public abstract class CheckInDataItem
    {
        protected CheckInDataItem(string name, int index)
        {
            Name = name;
            Index = index;
        }

        public string Name { get; }

        public int Index { get; }

        public abstract object Value { get; set; }
    }
}
