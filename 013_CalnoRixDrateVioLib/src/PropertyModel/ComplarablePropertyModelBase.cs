using System;
using System.Collections.Generic;
using CalnoRix.DrateVio.Lib.Reflection;

namespace CalnoRix.DrateVio.Lib.PropertyModel
{
    /// <summary>
    /// A property model whose values can be compared: equality and ordering operators over
    /// CompareEquality and Compare, which a model overrides for its own rules. By default a rule
    /// value is converted to the model's type and compared the way that type compares.
    /// </summary>
    public abstract class ComplarablePropertyModelBase<T> : IModelWrapper
    {
        public Type ModelType
        {
            get { return typeof(T); }
        }

        [ModelOperator]
        public bool IsEqual(T @this, object value)
        {
            return CompareEquality(@this, value);
        }

        [ModelOperator]
        public bool IsNotEqual(T @this, object value)
        {
            return !CompareEquality(@this, value);
        }

        [ModelOperator]
        public bool GreaterThan(T @this, object value)
        {
            return Compare(@this, value) > 0;
        }

        [ModelOperator]
        public bool GreaterOrEqual(T @this, object value)
        {
            return Compare(@this, value) >= 0;
        }

        [ModelOperator]
        public bool LessThan(T @this, object value)
        {
            return Compare(@this, value) < 0;
        }

        [ModelOperator]
        public bool LessOrEqual(T @this, object value)
        {
            return Compare(@this, value) <= 0;
        }

        protected virtual bool CompareEquality(T value1, object value2)
        {
            return Compare(value1, value2) == 0;
        }

        protected virtual int Compare(T value1, object value2)
        {
            T other = value2 is T ? (T)value2 : (T)Convert.ChangeType(value2, typeof(T));
            return Comparer<T>.Default.Compare(value1, other);
        }
    }
}
