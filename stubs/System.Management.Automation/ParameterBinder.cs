// Stands in for the parameter binding of System.Management.Automation: named values go to the
// cmdlet's [Parameter] properties, converted to their types and checked by their Validate*
// attributes; a mandatory parameter left out stops the command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace System.Management.Automation
{
    internal static class ParameterBinder
    {
        internal static void Bind(Cmdlet cmdlet, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            var declared = cmdlet.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.IsDefined(typeof(ParameterAttribute), true))
                .ToList();
            var bound = (cmdlet as PSCmdlet)?.MyInvocation.BoundParameters ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            foreach (var parameter in parameters)
            {
                var property = declared.FirstOrDefault(p => IsNamed(p, parameter.Key))
                    ?? throw new ParameterBindingException($"A parameter cannot be found that matches parameter name '{parameter.Key}'.");
                var value = ConvertTo(parameter.Value, property.PropertyType, property.Name);
                foreach (var check in property.GetCustomAttributes<ValidateArgumentsAttribute>(true))
                {
                    check.Validate(property.Name, value);
                }
                property.SetValue(cmdlet, value);
                bound[property.Name] = value;
            }

            var missing = declared
                .Where(p => !bound.ContainsKey(p.Name) && p.GetCustomAttributes<ParameterAttribute>(true).All(a => a.Mandatory))
                .Select(p => p.Name)
                .ToList();
            if (missing.Count > 0)
            {
                throw new ParameterBindingException(
                    "Cannot process command because of one or more missing mandatory parameters: " + string.Join(" ", missing) + ".");
            }
        }

        private static bool IsNamed(PropertyInfo property, string name) =>
            string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase) ||
            property.GetCustomAttributes<AliasAttribute>(true).Any(a => a.AliasNames.Contains(name, StringComparer.OrdinalIgnoreCase));

        private static object ConvertTo(object value, Type type, string parameterName)
        {
            if (value is PSObject wrapped)
            {
                value = wrapped.BaseObject;
            }
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }

            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (type == typeof(SwitchParameter))
                {
                    return new SwitchParameter((bool)ConvertTo(value, typeof(bool), parameterName));
                }
                if (value is SwitchParameter switchParameter)
                {
                    return ConvertTo(switchParameter.IsPresent, type, parameterName);
                }
                if (type.IsEnum)
                {
                    return value is string text ? Enum.Parse(type, text, true) : Enum.ToObject(type, value);
                }
                if (type == typeof(Guid))
                {
                    return Guid.Parse(value.ToString());
                }
                if (type == typeof(TimeSpan))
                {
                    return TimeSpan.Parse(value.ToString(), CultureInfo.InvariantCulture);
                }
                if (type.IsArray)
                {
                    var elements = Elements(value).Select(e => ConvertTo(e, type.GetElementType(), parameterName)).ToArray();
                    var array = Array.CreateInstance(type.GetElementType(), elements.Length);
                    Array.Copy(elements, array, elements.Length);
                    return array;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var element in Elements(value))
                    {
                        list.Add(ConvertTo(element, type.GetGenericArguments()[0], parameterName));
                    }
                    return list;
                }
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (!(e is ParameterBindingException))
            {
                throw new ParameterBindingException(
                    $"Cannot process argument transformation on parameter '{parameterName}'. Cannot convert the \"{value}\" value of type \"{value.GetType().FullName}\" to type \"{type.FullName}\".", e);
            }
        }

        private static IEnumerable<object> Elements(object value) =>
            value is IEnumerable items && !(value is string) ? items.Cast<object>() : new[] { value };
    }
}
