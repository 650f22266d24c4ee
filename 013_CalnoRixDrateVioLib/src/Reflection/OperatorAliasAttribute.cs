using System;

namespace CalnoRix.DrateVio.Lib.Reflection
{
    /// <summary>
    /// Another name under which a rule may call the operator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class OperatorAliasAttribute : Attribute
    {
        public OperatorAliasAttribute(string alias)
        {
            Alias = alias;
        }

        public string Alias { get; private set; }
    }
}
