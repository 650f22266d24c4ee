/*
 * Writes an object to a file as a JSON envelope that holds the object's indented JSON and an HMAC
 * checksum, and reads it back, rejecting the file when the checksum no longer matches. Files go
 * through the secure stream helper in UTF-16 (Encoding.Unicode), and the same encoding feeds the
 * hash.
 */
using Newtonsoft.Json;
using System.IO;
using System.Text;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public class JsonFileSerializer<T>: IFileSerializer<T>
    {
        private readonly Encoding _encoder = Encoding.Unicode;
        private CacheHashCalculator _hasher = new CacheHashCalculator();

        public JsonFileSerializer()
        { }

        public string FileExtention => ".json"; 

        public void Serialize(T data2Save, string filePath)
        {
            var jsonToSave = JsonConvert.SerializeObject(data2Save, Formatting.Indented);

            var cacheDataToSave = new HistoricalReportingCacheData()
            {
                Content = jsonToSave,
            };
            // The checksum covers the object re-serialized as compact JSON, not the indented
            // Content string, so validation must hash the deserialized object the same way.
            cacheDataToSave.CheckSum = _hasher.ComputeHash(_encoder, data2Save);


            var serializer = JsonSerializer.Create(new JsonSerializerSettings()
            { Formatting = Formatting.Indented});
            using (var fileWriter = libSecureStream.SecureStream.GetStreamWriter(filePath, false, _encoder))
            {
                using (var jsonwriter = new JsonTextWriter(fileWriter))
                    serializer.Serialize(jsonwriter, cacheDataToSave);
            }
        }

        public T Deserialize(string filePath)
        {
            var serializer = new JsonSerializer();
            using (var fileReader = libSecureStream.SecureStream.GetStreamReader(filePath, _encoder))
            {
                using (var jsonReader = new JsonTextReader(fileReader))
                {
                    var cacheDataToLoad = serializer.Deserialize<HistoricalReportingCacheData>(jsonReader);
                    // Content is itself a JSON string, so it is parsed a second time into T.
                    var readContent = JsonConvert.DeserializeObject<T>(cacheDataToLoad.Content);

                    // A null result, for instance when Content is the JSON literal null, skips
                    // validation and ends in the InvalidDataException below.
                    if (readContent != null)
                    {
                        validateFileContent(filePath, cacheDataToLoad, readContent);
                        return readContent;
                    }
                }
            }

            throw new InvalidDataException("Failed to Deserialize cache file '" + filePath + "'.");
        }

        private void validateFileContent(string filePath, HistoricalReportingCacheData cacheDataLoaded, T contentLoaded)
        {
            // Re-serializing the loaded object and comparing ordinally detects edits to Content or
            // CheckSum; a property that does not round-trip through JSON also fails this check.
            if (string.CompareOrdinal(_hasher.ComputeHash(_encoder, contentLoaded), cacheDataLoaded.CheckSum) != 0)
            {
                throw new InvalidDataException("Cache file at '" + filePath + "' was found invalid.");
            }
        }
    }
}
