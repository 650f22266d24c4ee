using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CalnoRix.ZalriVio.Stats
{
    /// <summary>
    /// Builds a <see cref="StatModel{T}"/>: the module and name it reports under, its group, and
    /// the keys whose values are read from the model's state when it is reported.
    /// </summary>
    public class ModelBuilder<T> where T : new()
    {
        private string _module;
        private string _name;
        private int _group;
        private readonly List<KeyValuePair<string, Func<T, object>>> _keys = new List<KeyValuePair<string, Func<T, object>>>();

        public ModelBuilder<T> Module(string module)
        {
            _module = module;
            return this;
        }

        public ModelBuilder<T> Name(string name)
        {
            _name = name;
            return this;
        }

        public ModelBuilder<T> Group(int group)
        {
            _group = group;
            return this;
        }

        public ModelBuilder<T> AppendKeyValue<TValue>(string key, Func<T, TValue> value)
        {
            _keys.Add(new KeyValuePair<string, Func<T, object>>(key, m => value(m)));
            return this;
        }

        /// <summary>
        /// The key takes the name of the member that the expression reads.
        /// </summary>
        public ModelBuilder<T> AppendKeyValue<TValue>(Expression<Func<T, TValue>> member)
        {
            return AppendKeyValue(((MemberExpression)member.Body).Member.Name, member.Compile());
        }

        public StatModel<T> BuildStatModel()
        {
            return new StatModel<T>(_module, _name, _group, new T(), _keys.ToArray());
        }
    }
}
