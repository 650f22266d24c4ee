using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using CalnoRix.DrateVio.Lib.PropertyModel;
using CalnoRix.DrateVio.Lib.Reflection;
using CalnoRix.DrateVio.Lib.Templates;

namespace CalnoRix.DrateVio.Lib
{
    /// <summary>
    /// The templates and property models of the loaded assemblies, found by reflection when the
    /// repository is first used: every concrete TemplateBase (named by its DisplayName, filed under
    /// its Category) and every class marked PropertyModel. A template's parameters are its public settable properties whose type has a
    /// property model.
    /// </summary>
    public class TemplateRepository : ITemplateRepository
    {
        private static readonly Lazy<TemplateRepository> s_Repository = new Lazy<TemplateRepository>(() => new TemplateRepository(AppDomain.CurrentDomain.GetAssemblies()));

        private readonly Dictionary<Type, PropertyModelDescriptor> _modelsByValueType = new Dictionary<Type, PropertyModelDescriptor>();
        private readonly Dictionary<Guid, TemplateDescriptor> _templates = new Dictionary<Guid, TemplateDescriptor>();

        public static ITemplateRepository Repository
        {
            get { return s_Repository.Value; }
        }

        public TemplateRepository(IEnumerable<Assembly> assemblies)
        {
            List<Type> types = assemblies.Where(a => !a.IsDynamic).SelectMany(GetLoadableTypes).ToList();
            foreach (Type type in types.Where(IsPropertyModel))
            {
                PropertyModelDescriptor model = ModelFromType(type);
                _modelsByValueType[model.ModelType] = model;
            }

            foreach (Type type in types.Where(IsTemplate))
            {
                DisplayNameAttribute name = GetAttribute<DisplayNameAttribute>(type);
                CategoryAttribute category = GetAttribute<CategoryAttribute>(type);
                var descriptor = new TemplateDescriptor(type, name == null ? type.Name : name.DisplayName, category == null ? string.Empty : category.Category);
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.DeclaringType == typeof(TemplateBase) || !property.CanWrite)
                        continue;
                    PropertyModelDescriptor model = ModelFromObjectType(property.PropertyType);
                    if (model != null)
                        descriptor.Parameters[property.Name] = new TemplateParamenterDescriptor(property, model);
                }
                _templates[descriptor.Id] = descriptor;
            }
        }

        /// <summary>
        /// A type whose attributes can't be read (their assembly is missing) is no model.
        /// </summary>
        private static bool IsPropertyModel(Type type)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(PropertyModelAttribute), false);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A type that can't be loaded whole (a field's assembly is missing) is no template.
        /// </summary>
        private static bool IsTemplate(Type type)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && typeof(TemplateBase).IsAssignableFrom(type);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        public static T GetAttribute<T>(MemberInfo member) where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(member, typeof(T), true);
        }

        public static T[] GetAttributes<T>(MemberInfo member) where T : Attribute
        {
            return (T[])Attribute.GetCustomAttributes(member, typeof(T), true);
        }

        public List<string> GetCategories()
        {
            return _templates.Values.Select(t => t.Category).Distinct().OrderBy(c => c).ToList();
        }

        public List<TemplateDescriptor> GetTemplatesForCategory(string categoryId)
        {
            return _templates.Values.Where(t => string.Equals(t.Category, categoryId, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Null for an id that is not a GUID or names no template.
        /// </summary>
        public TemplateDescriptor GetTemplateById(string templateId)
        {
            Guid id;
            TemplateDescriptor descriptor;
            return Guid.TryParse(templateId, out id) && _templates.TryGetValue(id, out descriptor) ? descriptor : null;
        }

        /// <summary>
        /// The descriptor of the property model class given.
        /// </summary>
        public PropertyModelDescriptor ModelFromType(Type item)
        {
            return new PropertyModelDescriptor(item.Name, item);
        }

        /// <summary>
        /// The property model of values of the type given; null when no model takes that type.
        /// </summary>
        public PropertyModelDescriptor ModelFromObjectType(Type item)
        {
            PropertyModelDescriptor model;
            return _modelsByValueType.TryGetValue(item, out model) ? model : null;
        }

        public TemplateDescriptor GetTemplateDescriptorFromType(Type templateType)
        {
            TemplateDescriptor descriptor;
            return _templates.TryGetValue(templateType.GUID, out descriptor) ? descriptor : null;
        }

        /// <summary>
        /// Null when the template or its parameter is unknown.
        /// </summary>
        public TemplateParamenterDescriptor GetTemplatePropertyDescriptor(string templateId, string propertyName)
        {
            TemplateDescriptor descriptor = GetTemplateById(templateId);
            TemplateParamenterDescriptor parameter;
            return descriptor != null && propertyName != null && descriptor.Parameters.TryGetValue(propertyName, out parameter) ? parameter : null;
        }
    }
}
