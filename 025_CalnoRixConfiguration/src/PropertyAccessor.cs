/*
 * Wraps one property of type P on class T in typed getter and setter delegates, built once from
 * reflection, so reads and writes avoid PropertyInfo calls. It also records the configuration
 * metadata found on that property. Init must run before any get or set, since it fills the
 * delegates, name, type and metadata; it returns false for properties that carry neither
 * ConfigAttributeAttribute nor ConfigElementAttribute. These two attribute classes mark how a
 * property is serialized and keep their audit options in an AuditSettings object, which they reach
 * through forwarding properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalnoRix.Configuration
{
    public class PropertyAccessor<T, P> : IPropertyAccessor
    {
        public PropertyAccessor() { }

        public string Name
        {
            get
            {
                return _name;
            }

            private set
            {
                _name = value;
            }
        }

        public bool IsAttribute
        {
            get;
            set;
        }

        public bool IsElement
        {
            get;
            set;
        }

        public P GetPropertyValue(T instance)
        {
            return _getter(instance);
        }

        public void SetPropertyValue(T instance, P value)
        {
            _setter(instance, value);
        }
        #region IPropertyAccessor Members

        /// <summary>
        /// Untyped path used through IPropertyAccessor; the instance must be a T or the cast throws
        /// InvalidCastException.
        /// </summary>
        object IPropertyAccessor.GetPropertyValue(object instance)
        {
            return _getter((T)instance);
        }

        /// <summary>
        /// A direct unboxing cast is tried first, and if anything throws, the value is run through
        /// Convert.ChangeType and set again. Example: a boxed int 5 for a long property fails the
        /// cast (long)(object)5, while Convert.ChangeType returns 5L, which then succeeds.
        /// </summary>
        void IPropertyAccessor.SetPropertyValue(object instance, object value)
        {
            try
            {
                _setter((T)instance, (P)value);
            }
            catch (Exception)
            {
                _setter((T)instance, (P)Convert.ChangeType(value, typeof(P)));
            }
        }

        /// <summary>
        /// Scans the property's inherited custom attributes. NotNull is OR-ed from both marker
        /// attributes, so either one can switch it on. Only ConfigElementAttribute supplies the
        /// extracted revision.
        /// </summary>
        public bool Init(PropertyInfo item)
        {
            Name = item.Name;
            _type = item.PropertyType;
            object[] attributes = item.GetCustomAttributes(true);

            var infos = new List<RestrictionMemberAttribute>();
            foreach (object attr in attributes)
            {
                if (attr is ConfigAttributeAttribute)
                {
                    _attributeInfo = (ConfigAttributeAttribute)attr;
                    IsAttribute = true;

                    this.NotNull |= _attributeInfo.NotNull;
                }
                else if (attr is ConfigElementAttribute)
                {
                    _elementInfo = (ConfigElementAttribute)attr;
                    IsElement = true;

                    this.NotNull |= _elementInfo.NotNull;
                    _extractedRevision = _elementInfo.ExtractedRevision;
                }
                else if (attr is RestrictionMemberAttribute)
                {
                    infos.Add((RestrictionMemberAttribute)attr);
                }
            }

            //No reason to track properties that are not serializable
            if (!IsAttribute && !IsElement)
            {
                return false;
            }

            if (item.CanRead)
            {
                MethodInfo getMethodInfo = item.GetGetMethod();
                // Asking for Func<T, P> over the instance getter makes an open-instance delegate,
                // where the T argument becomes the target object. A read-only property leaves
                // _setter null, and a write-only one leaves _getter null.
                _getter = (Func<T, P>)Delegate.CreateDelegate(typeof(Func<T, P>), getMethodInfo);
            }

            if (item.CanWrite)
            {
                MethodInfo setMethodInfo = item.GetSetMethod();
                _setter = (Action<T, P>)Delegate.CreateDelegate(typeof(Action<T, P>), setMethodInfo);
            }

            // Without any RestrictionMemberAttribute the names array stays null rather than empty,
            // so callers of GetRestrictionMembersNames then receive null.
            if (infos.Count > 0)
            {
                _restrictionsMembersNames = infos.Select(x => x.RestrictionId).ToArray();
            }

            return true;
        }

        public ConfigAttributeAttribute GetAttributeInfo()
        {
            return _attributeInfo;
        }

        /// <summary>
        /// Zero means the element was never extracted, so it is included at every revision;
        /// otherwise it is included only for revisions below the extracted one. Example:
        /// ExtractedRevision 5 includes revision 4 and excludes revisions 5 and 6. Properties
        /// marked only with ConfigAttributeAttribute keep 0 and are always included.
        /// </summary>
        public bool IncludeInLDSModel(int revision)
        {
            return _extractedRevision == 0 || _extractedRevision > revision;
        }

        public string[] GetRestrictionMembersNames()
        {
            return _restrictionsMembersNames;
        }

        public ConfigElementAttribute GetElementInfo()
        {
            return _elementInfo;
        }

        public Type GetPropertyType()
        {
            return _type;
        }

        #endregion

        /// <summary>
        /// Set by Init when either marker attribute asks for it; TypeAccessor uses it to choose the
        /// properties that HasMissingProperties checks.
        /// </summary>
        public bool NotNull
        {
            get;
            set;
        }

        string _name;
        string[] _restrictionsMembersNames;
        
        Type _type;

        int _extractedRevision;
        ConfigAttributeAttribute _attributeInfo;
        ConfigElementAttribute _elementInfo;

        Func<T, P> _getter;
        Action<T, P> _setter;
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class ConfigAttributeAttribute : Attribute
    {
        public ConfigAttributeAttribute()
        {
            // Named arguments of an attribute usage are applied after this constructor runs, so
            // AuditSettings already exists when AuditName or the other forwarding properties are
            // assigned.
            this.AuditSettings = new AuditSettings();
        }

        public string Category { get; set; }

        public bool NotNull { get; set; }
        public bool IsCollectionKey { get; set; } 

        public AuditSettings AuditSettings { get; set; }

        /// <summary>
        /// Defaults to true through the AuditSettings field initializer.
        /// </summary>
        public bool IsShouldAudit 
        { 
            get { return AuditSettings.IsShouldAudit; } 
            set { AuditSettings.IsShouldAudit = value; } 
        }

        public string AuditName
        {
            get { return AuditSettings.AuditName; }
            set { AuditSettings.AuditName = value; }
        }

        public Type AuditValTranslator
        {
            get { return AuditSettings.Translator; }
            set { AuditSettings.Translator = value; }
        }

        public bool AuditOnUpdate
        {
            get { return AuditSettings.AuditOnUpdate; }
            set { AuditSettings.AuditOnUpdate = value; }
        }
        public bool IsExtra
        {
            get { return AuditSettings.IsExtra; }
            set { AuditSettings.IsExtra = value; }
        } 
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class ConfigElementAttribute : Attribute
    {
        public ConfigElementAttribute() {

            // Auditing is switched on here, while AuditOnUpdate and the audit name stay at their
            // AuditSettings defaults.
            this.AuditSettings = new AuditSettings() { IsShouldAudit = true };
        }

        public bool IsCollection { get; set; }
        public bool CollectionItemByVal { get; set; }

        public string Category { get; set; }

        public bool NotNull { get; set; }
        public int ExtractedRevision { get; set; }

        public AuditSettings AuditSettings { get; set; }

        public bool IsShouldAudit
        {
            get { return AuditSettings.IsShouldAudit; }
            set { AuditSettings.IsShouldAudit = value; }
        }

        public string AuditName
        {
            get { return AuditSettings.AuditName; }
            set { AuditSettings.AuditName = value; }
        }

        public bool AuditOnUpdate
        {
            get { return AuditSettings.AuditOnUpdate; }
            set { AuditSettings.AuditOnUpdate = value; }
        }

        public bool HoldsUpgradedConfiguration { get; set; }
    }

    /// <summary>
    /// Plain holder of the audit options used by both attribute classes: auditing defaults to on,
    /// while update auditing and the extra flag default to off.
    /// </summary>
    public class AuditSettings
    {
        public AuditSettings() { }

        bool _shouldAudit = true;
        public bool IsShouldAudit
        {
            get { return _shouldAudit; }
            set { _shouldAudit = value; }
        }

        string _auditName;
        public string AuditName
        {
            get { return _auditName; }
            set { _auditName = value; }
        }

        Type _translator;
        public Type Translator
        {
            get { return _translator; }
            set { _translator = value; }
        }

        bool _auditOnUpdate = false;
        public bool AuditOnUpdate
        {
            get { return _auditOnUpdate; }
            set { _auditOnUpdate = value; }
        }

        bool _isExtra = false;
        public bool IsExtra
        {
            get { return _isExtra; }
            set { _isExtra = value; }
        }
    }
}
