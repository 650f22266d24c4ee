using System;
using CalnoRix.Services;
using Newtonsoft.Json;

namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Writes a member into the audit log's JSON as its translator shows it (a folder id as the
    /// folder's path, a number as its enum name). A translator named by interface is the service
    /// registered for it; a translator class is made anew. Reading is left to the default, since
    /// a translated value cannot be turned back.
    /// </summary>
    public class AuditJsonConverter<TTranslator> : JsonConverter where TTranslator : class, IAuditValTRanlator
    {
        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value == null ? null : GetTranslator().GetVal(value));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        private static TTranslator GetTranslator()
        {
            if (typeof(TTranslator).IsInterface)
            {
                return ServiceDirector.GetService<TTranslator>();
            }
            return (TTranslator)Activator.CreateInstance(typeof(TTranslator));
        }
    }
}
