namespace AwsAccessor.Collectors.Base
{
    /// <summary>
    /// One entry of a refresh's change list: the wrapped record and whether it was added, updated
    /// or deleted since the previous tick.
    /// </summary>
    public class AwsChanges<TAwsWrapper>
    {
        public AwsChanges(TAwsWrapper data, AwsChangesType type)
        {
            Data = data;
            Type = type;
        }

        public TAwsWrapper Data { get; set; }

        public AwsChangesType Type { get; set; }
    }
}
