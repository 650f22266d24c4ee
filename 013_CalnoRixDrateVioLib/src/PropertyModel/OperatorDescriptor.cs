using System.Reflection;
using CalnoRix.DrateVio.Lib.Reflection;

namespace CalnoRix.DrateVio.Lib.PropertyModel
{
    /// <summary>
    /// One operator of a property model: its name and the model's method that runs it.
    /// </summary>
    public class OperatorDescriptor
    {
        public OperatorDescriptor(ModelOperatorAttribute attribute, MethodInfo method, object modelInstance)
        {
            Name = method.Name;
            Method = method;
        }

        public string Name { get; private set; }

        public MethodInfo Method { get; private set; }
    }
}
