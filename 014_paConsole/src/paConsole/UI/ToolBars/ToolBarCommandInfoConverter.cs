using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Drawing.Design;
using System.Windows.Forms;

namespace paConsole.UI.ToolBars
{
    /// <summary>
    /// Converts the <see cref="ToolBarCommandInfo"/> type to and from the given languages.
    /// </summary>
    public class ToolBarCommandInfoConverter : TypeConverter
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ToolBarCommandInfoConverter class.
        /// </summary>
        public ToolBarCommandInfoConverter()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Offering InstanceDescriptor lets the form designer write toolbar commands as constructor
        /// calls in designer code.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType)) ? true : false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");

            //if destination type is InstanceDescriptor, then return a new InstanceDescriptor 
            if (destinationType == typeof(InstanceDescriptor) && value is ToolBarCommandInfo)
            {
                // The type list must match a ToolBarCommandInfo constructor taking (Object,
                // ButtonType, DisableProperty, String) in that order, with the values listed in
                // the same order.
                ToolBarCommandInfo toolBarCommand = (ToolBarCommandInfo)value;

                //declare the list
                List<Type> typeList = new List<Type>();

                //declare the value list
                List<Object> valueList = new List<Object>();

                //declare the constructor
                MemberInfo memberInfo = null;


                //parameter -2
                typeList.Add(typeof(Object));

                valueList.Add(toolBarCommand.Command);

                typeList.Add(typeof(ButtonType));

                valueList.Add(toolBarCommand.ButtonType);

                //parameter -3
                typeList.Add(typeof(DisableProperty));

                valueList.Add(toolBarCommand.DisableProperty);

                typeList.Add(typeof(String));

                valueList.Add(toolBarCommand.CustomEventName);

                //Assign the constructor to the member info
                memberInfo = typeof(ToolBarCommandInfo).GetConstructor(typeList.ToArray());


                //now if the constructor is not null, return it
                if (memberInfo != null)
                    return new InstanceDescriptor(memberInfo, valueList);
            }

            //return base's method value
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion

    }
}
