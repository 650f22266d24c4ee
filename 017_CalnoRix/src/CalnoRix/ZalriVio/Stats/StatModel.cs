using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Stats
{
    /// <summary>
    /// A stat built by <see cref="ModelBuilder{T}"/>: its keys read their values from State each
    /// time it is reported. Keys are written as module.name.key, so models of one module with
    /// different names do not overwrite each other in a group's JSON.
    /// </summary>
    public class StatModel<T> : IStatModel
    {
        private readonly KeyValuePair<string, Func<T, object>>[] _keys;

        public StatModel(string module, string name, int group, T state, KeyValuePair<string, Func<T, object>>[] keys)
        {
            Module = module;
            Name = name;
            Group = group;
            State = state;
            _keys = keys;
            Enable = true;
            Level = LogLevel.Debug;
        }

        public string Module { get; }

        public string Name { get; }

        public int Group { get; }

        public T State { get; }

        public bool Enable { get; set; }

        public LogLevel Level { get; set; }

        private string Prefix => string.IsNullOrEmpty(Name) ? Module : Module + "." + Name;

        public string GetStatString()
        {
            var pairs = new List<string> { "module=" + Module };
            if (!string.IsNullOrEmpty(Name))
                pairs.Add("name=" + Name);
            pairs.AddRange(_keys.Select(k => k.Key + "=" + k.Value(State)));
            return string.Join(",", pairs);
        }

        public JObject FillJson(JObject json)
        {
            if (Enable)
            {
                var values = new JObject();
                foreach (var key in _keys)
                    values[key.Key] = ToToken(key.Value(State));
                json[Prefix] = values;
            }
            return json;
        }

        public void FillStatsJson(JObject json)
        {
            if (!Enable)
                return;

            foreach (var key in _keys)
                json[Prefix + "." + key.Key] = ToToken(key.Value(State));
        }

        private static JToken ToToken(object value)
        {
            return value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }
    }
}
