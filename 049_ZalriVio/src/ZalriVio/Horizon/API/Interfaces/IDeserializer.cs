/*
 * Turns a string into an object of the requested type.
 */
namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IDeserializer
    {
        T DeserializeObject<T>(string value);
    }
}
