// Stands in for the cmdlet and parameter attributes of System.Management.Automation. The host
// reads them to find cmdlets by name, bind parameters and check their values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Management.Automation
{
    public enum ConfirmImpact
    {
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CmdletAttribute : Attribute
    {
        public CmdletAttribute(string verbName, string nounName)
        {
            VerbName = verbName;
            NounName = nounName;
        }

        public string VerbName { get; }

        public string NounName { get; }

        public bool SupportsShouldProcess { get; set; }

        public ConfirmImpact ConfirmImpact { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class OutputTypeAttribute : Attribute
    {
        public OutputTypeAttribute(params Type[] type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class ParameterAttribute : Attribute
    {
        public ParameterAttribute()
        {
            Position = int.MinValue;
        }

        public bool Mandatory { get; set; }

        public int Position { get; set; }

        public bool ValueFromPipeline { get; set; }

        public bool ValueFromPipelineByPropertyName { get; set; }

        public string HelpMessage { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class AliasAttribute : Attribute
    {
        public AliasAttribute(params string[] aliasNames)
        {
            AliasNames = aliasNames;
        }

        public IList<string> AliasNames { get; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class SupportsWildcardsAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class AllowNullAttribute : Attribute
    {
    }

    /// <summary>
    /// A check the host makes on a parameter's value before the cmdlet runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public abstract class ValidateArgumentsAttribute : Attribute
    {
        internal abstract void Validate(string parameterName, object value);
    }

    public sealed class ValidateNotNullOrEmptyAttribute : ValidateArgumentsAttribute
    {
        internal override void Validate(string parameterName, object value)
        {
            if (value == null || value is string text && text.Length == 0 ||
                value is ICollection collection && collection.Count == 0)
            {
                throw new ParameterBindingException(
                    $"Cannot validate argument on parameter '{parameterName}'. The argument is null or empty. Provide an argument that is not null or empty, and then try the command again.");
            }
        }
    }

    public sealed class ValidateRangeAttribute : ValidateArgumentsAttribute
    {
        public ValidateRangeAttribute(object minRange, object maxRange)
        {
            MinRange = minRange;
            MaxRange = maxRange;
        }

        public object MinRange { get; }

        public object MaxRange { get; }

        internal override void Validate(string parameterName, object value)
        {
            var values = value is IEnumerable elements && !(value is string) ? elements : new[] { value };
            foreach (var element in values)
            {
                var comparable = (IComparable)element;
                if (comparable.CompareTo(Convert.ChangeType(MinRange, element.GetType())) < 0)
                {
                    throw new ParameterBindingException(
                        $"Cannot validate argument on parameter '{parameterName}'. The {element} argument is less than the minimum allowed range of {MinRange}. Supply an argument that is greater than or equal to {MinRange} and then try the command again.");
                }
                if (comparable.CompareTo(Convert.ChangeType(MaxRange, element.GetType())) > 0)
                {
                    throw new ParameterBindingException(
                        $"Cannot validate argument on parameter '{parameterName}'. The {element} argument is greater than the maximum allowed range of {MaxRange}. Supply an argument that is less than or equal to {MaxRange} and then try the command again.");
                }
            }
        }
    }
}
