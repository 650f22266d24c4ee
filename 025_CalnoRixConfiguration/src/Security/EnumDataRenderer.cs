using System;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;

namespace CalnoRix.Configuration.Security
{
    /// <summary>
    /// Enumeration format provider with @ (AT) enumeration tags
    /// </summary>
    public class EnumDataRenderer : IEnumDataRenderer
    {
        /// <summary>
        /// Static instance of the EnumDataRenderer
        /// </summary>
        public static readonly EnumDataRenderer Default = new EnumDataRenderer();

        /// <summary>
        /// Renders enumeration data to string
        /// </summary>
        /// <param name="data">Data to be rendered, usually enumeration name</param>
        /// <returns>String with data information</returns>
        public virtual string FormatEnumValue(object data)
        {
            return string.Format("{0}@{1}", data.ToString(), data.GetType().AssemblyQualifiedName);
        }

        /// <summary>
        /// Parses enumeration data from string
        /// </summary>
        /// <param name="formatted">String values</param>
        /// <returns>Enum member if found, string value otherwise</returns>
        public virtual object ParseEnumFormat(string formatted)
        {
            string enumValue = "";
            object result = null;
            try
            {
                int indexAtSymbol = formatted.IndexOf('@');
                enumValue = formatted.Substring(0, indexAtSymbol);
                Type enumType = Type.GetType(formatted.Substring(indexAtSymbol + 1));
                result = GetEnumMember(enumValue, enumType);
            }
            catch (Exception)
            {
                // If fails, return literal value or 0 for numbers
                if (!string.IsNullOrEmpty(enumValue))
                {
                    result = enumValue;
                }
                else result = 0;
            }
            return result;
        }

        // Searches for enumeration member in enumeration type
        // Enumeration type is anticipated to be an enum type
        protected object GetEnumMember(string enumName, Type enumType)
        {
            object result = null;
            
            try
            {
                if (enumType == null || !enumType.IsEnum )
                    return result;

                result = Enum.Parse(enumType, enumName);
                // We're done, use default value
                return result;
            }
            catch (Exception)
            {
            }

            foreach (FieldInfo fieldInfo in enumType.GetFields(BindingFlags.Static|BindingFlags.Public))
            {
                object[] customAttributes =
                    fieldInfo.GetCustomAttributes(typeof(XmlEnumAttribute), true);
                if (customAttributes != null)
                {
                    foreach (object o in customAttributes)
                    {
                        XmlEnumAttribute xea = o as XmlEnumAttribute;
                        if (xea != null)
                        {
                            if (string.Compare(xea.Name , enumName, true) == 0)
                            {
                                return fieldInfo.GetValue(null);
                            }
                        }
                    }
                }
            }
            // We're done, use default value
            return result;
        }
    }
}
