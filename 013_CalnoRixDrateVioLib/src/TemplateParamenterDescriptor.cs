using System.Reflection;
using CalnoRix.DrateVio.Lib.PropertyModel;
using CalnoRix.DrateVio.Lib.Templates;

namespace CalnoRix.DrateVio.Lib
{
    /// <summary>
    /// A parameter of a template: its property and the property model its values are compared
    /// and stored through.
    /// </summary>
    public class TemplateParamenterDescriptor
    {
        public TemplateParamenterDescriptor(PropertyInfo propertyInfo, PropertyModelDescriptor model)
        {
            PropertyInfo = propertyInfo;
            Model = model;
        }

        public PropertyInfo PropertyInfo { get; private set; }

        public PropertyModelDescriptor Model { get; private set; }

        public object GetValue(TemplateBase template)
        {
            return PropertyInfo.GetValue(template, null);
        }
    }
}
