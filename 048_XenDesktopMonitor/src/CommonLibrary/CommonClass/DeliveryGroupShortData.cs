namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// The delivery group a machine belongs to, without its machine list.
    /// </summary>
    public class DeliveryGroupShortData
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
