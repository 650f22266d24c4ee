namespace CalnoRix.Configuration
{
    /// <summary>
    /// Writes configuration models to JSON and reads them back, as the configuration service
    /// stores them.
    /// </summary>
    public interface IJsonSerializer
    {
        string SerializeToJson(object model);

        T DeserializeFromJson<T>(string json);
    }
}
