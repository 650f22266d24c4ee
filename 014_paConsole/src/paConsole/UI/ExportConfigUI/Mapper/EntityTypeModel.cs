/*
 * Pairs an enum value with a display description and a position, as EnumMapper builds them.
 * ToString gives the enum member name.
 */
using System;

namespace paConsole.UI.ExportConfigUI.Mapper
{
    public class EntityTypeModel<T> where T : Enum
    {
        public EntityTypeModel()
        {
        }
        public int OrderIndex { get; set; }
        public T EnumValue { get; set; }
        public string Description { get; set; }
        public override string ToString()
        {
            return EnumValue.ToString();
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }
            // Equals compares int values against either a bare T or another model; the unboxing
            // casts need an int-based enum, and any other argument type throws
            // InvalidCastException.
            if (obj.GetType() == typeof(T))
            {
                return (int)(object)EnumValue == (int)(object)obj;
            }

            var casted = (EntityTypeModel<T>)obj;

            return (int)(object)EnumValue == (int)(object)casted.EnumValue;
        }
    }
}
