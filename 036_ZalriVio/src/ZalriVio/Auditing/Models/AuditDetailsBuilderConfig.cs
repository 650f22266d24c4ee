using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using App.Auditing.Internal;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.Core.Auditing;

namespace ZalriVio.Auditing.Models
{
    /// <summary>
    /// Configuration class for building audit details. It provides various methods for configuring the audit settings.
    /// </summary>
    /// <typeparam name="TModel">The type of the model being audited. Must be a class that implements ICoreKeyedModel.</typeparam>
    public class AuditDetailsBuilderConfig<TModel> where TModel : class, ICoreKeyedModel
    {
        /// <summary>
        /// Dictionary of auditable properties. 
        /// </summary>
        private Dictionary<string, AuditablePropertyDescriptor<TModel>> _auditableProperties = new Dictionary<string, AuditablePropertyDescriptor<TModel>>();

        /// <summary>
        /// Delegate to resolve the entity name.
        /// </summary>
        private Func<string, string> _entityNameResolver = _ => string.Empty;

        /// <summary>
        /// Explicit object GUID.
        /// </summary>
        private string _explicitObjectGuid;

        /// <summary>
        /// Explicit object type.
        /// </summary>
        private string _explicitObjectType = "Settings";

        /// <summary>
        /// Delegate to add activity suffix.
        /// </summary>
        private Func<Changeset<TModel>, string> _addActivitySuffix = _ => string.Empty;

        /// <summary>
        /// Delegate to update activity suffix.
        /// </summary>
        private Func<Changeset<TModel>, string> _updateActivitySuffix = _ => string.Empty;

        /// <summary>
        /// Delegate to remove activity suffix.
        /// </summary>
        private Func<Changeset<TModel>, string> _removeActivitySuffix = _ => string.Empty;

        /// <summary>
        /// Delegate to add activity prefix.
        /// </summary>
        private Func<Changeset<TModel>, string> _addActivityPrefix = _ => "Add";

        /// <summary>
        /// Delegate to update activity prefix.
        /// </summary>
        private Func<TModel, TModel, string> _updateActivityPrefix = (newModel, oldModel) => "Update";

        /// <summary>
        /// Delegate to remove activity prefix.
        /// </summary>
        private Func<Changeset<TModel>, string> _removeActivityPrefix = model => "Remove";

        /// <summary>
        /// Descriptor for the object folder path property.
        /// </summary>
        private PropertyDescriptor _objectFolderPathPropertyName;

        /// <summary>
        /// Descriptor for the object GUID property.
        /// </summary>
        private PropertyDescriptor _objectGuidPropertyName;

        /// <summary>
        /// Descriptor for the object name property.
        /// </summary>
        private PropertyDescriptor _objectNamePropertyName;

        /// <summary>
        /// Descriptor for the object type property.
        /// </summary>
        private PropertyDescriptor _objectTypePropertyName;

        /// <summary>
        /// List of custom audit detail appenders.
        /// </summary>
        private List<CustomAuditDetailsAppender<TModel>> _customAuditDetailsAppenders;

        /// <summary>
        /// Initializes a new instance of the AuditDetailsBuilderConfig class.
        /// </summary>
        public AuditDetailsBuilderConfig()
        {
            // The default resolver ignores its argument and always returns the CLR type name, so
            // GetEntityName() and GetEntityName(moduleName) give the same result until
            // WithEntityName is called. Each WithEntityName overload replaces the resolver
            // outright rather than combining with it.
            EntityNameResolver = _ => typeof(TModel).Name;
            CustomAuditDetailsAppenders = new List<CustomAuditDetailsAppender<TModel>>();
            // Keys are the descriptors' PropertyName values, and ToDictionary throws
            // ArgumentException if the factory yields two descriptors with the same name. This
            // line replaces the empty dictionary from the field initializer, so every later
            // With/Exclude call edits the set the factory produced.
            _auditableProperties = AuditablePropertyFactory
                                   .CreateAuditableProperties<TModel>(typeof(TModel))
                                   .ToDictionary(configuration => configuration.PropertyName);
        }

        /// <summary>
        /// Gets the auditable properties.
        /// </summary>
        public IEnumerable<AuditablePropertyDescriptor<TModel>> AuditableProperties => _auditableProperties.Values;

        /// <summary>
        /// Gets the entity name resolver delegate.
        /// </summary>
        public Func<string, string> EntityNameResolver
        {
            get => _entityNameResolver;
            private set => _entityNameResolver = value;
        }

        /// <summary>
        /// Gets the explicit object GUID.
        /// </summary>
        public string ExplicitObjectGuid
        {
            get => _explicitObjectGuid;
            private set => _explicitObjectGuid = value;
        }

        /// <summary>
        /// Gets the explicit object type.
        /// </summary>
        public string ExplicitObjectType
        {
            get => _explicitObjectType;
            private set => _explicitObjectType = value;
        }

        /// <summary>
        /// Gets the add activity suffix delegate.
        /// </summary>
        public Func<Changeset<TModel>, string> AddActivitySuffix
        {
            get => _addActivitySuffix;
            private set => _addActivitySuffix = value;
        }

        /// <summary>
        /// Gets the update activity suffix delegate.
        /// </summary>
        public Func<Changeset<TModel>, string> UpdateActivitySuffix
        {
            get => _updateActivitySuffix;
            private set => _updateActivitySuffix = value;
        }

        /// <summary>
        /// Gets the remove activity suffix delegate.
        /// </summary>
        public Func<Changeset<TModel>, string> RemoveActivitySuffix
        {
            get => _removeActivitySuffix;
            private set => _removeActivitySuffix = value;
        }

        /// <summary>
        /// Gets the add activity prefix delegate.
        /// </summary>
        public Func<Changeset<TModel>, string> AddActivityPrefix
        {
            get => _addActivityPrefix;
            private set => _addActivityPrefix = value;
        }

        /// <summary>
        /// Gets the update activity prefix delegate.
        /// </summary>
        public Func<TModel, TModel, string> UpdateActivityPrefix
        {
            get => _updateActivityPrefix;
            private set => _updateActivityPrefix = value;
        }

        /// <summary>
        /// Gets the remove activity prefix delegate.
        /// </summary>
        public Func<Changeset<TModel>, string> RemoveActivityPrefix
        {
            get => _removeActivityPrefix;
            private set => _removeActivityPrefix = value;
        }

        /// <summary>
        /// Gets the object folder path property descriptor.
        /// </summary>
        public PropertyDescriptor ObjectFolderPathPropertyName
        {
            get => _objectFolderPathPropertyName;
            private set => _objectFolderPathPropertyName = value;
        }

        /// <summary>
        /// Gets the object GUID property descriptor.
        /// </summary>
        public PropertyDescriptor ObjectGuidPropertyName
        {
            get => _objectGuidPropertyName;
            private set => _objectGuidPropertyName = value;
        }

        /// <summary>
        /// Gets the object name property descriptor.
        /// </summary>
        public PropertyDescriptor ObjectNamePropertyName
        {
            get => _objectNamePropertyName;
            private set => _objectNamePropertyName = value;
        }

        /// <summary>
        /// Gets the object type property descriptor.
        /// </summary>
        public PropertyDescriptor ObjectTypePropertyName
        {
            get => _objectTypePropertyName;
            private set => _objectTypePropertyName = value;
        }

        /// <summary>
        /// Gets the list of custom audit detail appenders.
        /// </summary>
        public List<CustomAuditDetailsAppender<TModel>> CustomAuditDetailsAppenders
        {
            get => _customAuditDetailsAppenders;
            private set => _customAuditDetailsAppenders = value;
        }

        /// <summary>
        /// Sets the entity name.
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithEntityName(string entityName)
        {
            // The resolver captures entityName, so later module names passed to GetEntityName are
            // ignored.
            EntityNameResolver = _ => entityName;
            return this;
        }

        /// <summary>
        /// Sets the entity name resolver.
        /// </summary>
        /// <param name="entityNameResolver">The entity name resolver function.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithEntityName(Func<string, string> entityNameResolver)
        {
            // A null resolver is stored unchecked and makes GetEntityName throw when invoked.
            EntityNameResolver = entityNameResolver;
            return this;
        }

        /// <summary>
        /// Sets the add activity suffix resolver.
        /// </summary>
        /// <param name="activitySuffixResolver">The add activity suffix resolver function.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithAddActivitySuffix(Func<Changeset<TModel>, string> activitySuffixResolver)
        {
            AddActivitySuffix = activitySuffixResolver;
            return this;
        }

        /// <summary>
        /// Sets the update activity suffix resolver.
        /// </summary>
        /// <param name="activitySuffixResolver">The update activity suffix resolver function.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithUpdateActivitySuffix(Func<Changeset<TModel>, string> activitySuffixResolver)
        {
            UpdateActivitySuffix = activitySuffixResolver;
            return this;
        }

        /// <summary>
        /// Sets the remove activity suffix resolver.
        /// </summary>
        /// <param name="activitySuffixResolver">The remove activity suffix resolver function.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithRemoveActivitySuffix(Func<Changeset<TModel>, string> activitySuffixResolver)
        {
            RemoveActivitySuffix = activitySuffixResolver;
            return this;
        }

        /// <summary>
        /// Sets the add activity prefix resolver.
        /// </summary>
        /// <param name="activityPrefixResolver">The add activity prefix resolver function.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithAddActivityPrefix(Func<Changeset<TModel>, string> activityPrefixResolver)
        {
            AddActivityPrefix = activityPrefixResolver;
            return this;
        }

        /// <summary>
        /// Sets the update activity prefix resolver.
        /// </summary>
        /// <param name="activityPrefixResolver">The update activity prefix resolver function.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithUpdateActivityPrefix(Func<TModel, TModel, string> activityPrefixResolver)
        {
            UpdateActivityPrefix = activityPrefixResolver;
            return this;
        }

        /// <summary>
        /// Sets the update activity prefix.
        /// </summary>
        /// <param name="activityPrefixResolver">The activity prefix to set.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithUpdateActivityPrefix(string activityPrefixResolver)
        {
            // The string is captured once and returned for every update regardless of the new and
            // old models. A null argument is stored as is, so the resolver then yields null
            // instead of the default "Update".
            UpdateActivityPrefix = (newModel, oldModel) => activityPrefixResolver;
            return this;
        }

        /// <summary>
        /// Sets the remove activity prefix resolver.
        /// </summary>
        /// <param name="activityPrefixResolver">The remove activity prefix resolver function.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithRemoveActivityPrefix(Func<Changeset<TModel>, string> activityPrefixResolver)
        {
            RemoveActivityPrefix = activityPrefixResolver;
            return this;
        }

        /// <summary>
        /// Sets a custom audit property.
        /// </summary>
        /// <typeparam name="TTranslator">The type of the audit value translator.</typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <param name="title">The title of the property.</param>
        /// <param name="auditOnlyIfChanged">Indicates whether to audit only if the property has changed.</param>
        /// <param name="condition">The condition for auditing the property.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithCustomAuditProperty<TTranslator, TProperty>(
            Expression<Func<TModel, TProperty>> action,
            string title,
            bool auditOnlyIfChanged = true,
            Func<TModel, bool> condition = null)
            where TTranslator : IAuditValTRanlator
        {
            // typeof(TTranslator) is resolved at compile time, so the descriptor stores the closed
            // generic type rather than an instance.
            return WithCustomAuditProperty(action, title, auditOnlyIfChanged, typeof(TTranslator), condition);
        }

        /// <summary>
        /// Sets a custom audit property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <param name="title">The title of the property.</param>
        /// <param name="auditOnlyIfChanged">Indicates whether to audit only if the property has changed.</param>
        /// <param name="condition">The condition for auditing the property.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithCustomAuditProperty<TProperty>(
            Expression<Func<TModel, TProperty>> action,
            string title,
            bool auditOnlyIfChanged = true,
            Func<TModel, bool> condition = null)
        {
            // A null translator is stored as is, so this overload records no translator type for
            // the property.
            return WithCustomAuditProperty(action, title, auditOnlyIfChanged, null, condition);
        }

        private AuditDetailsBuilderConfig<TModel> WithCustomAuditProperty<TProperty>(
            Expression<Func<TModel, TProperty>> action,
            string title,
            bool auditOnlyIfChanged,
            Type translator,
            Func<TModel, bool> condition = null)
        {
            // The path out value goes into the descriptor together with the name, so both come
            // from one resolution of the expression. title falls back to the resolved name when
            // null, but an empty string is kept as the title.
            var propertyName = MemberPathResolver.GetMemberPath<TModel, TProperty>(action, out var path);
            var descriptor = new AuditablePropertyDescriptor<TModel>
            {
                PropertyName = propertyName,
                Title = title ?? propertyName,
                Translator = translator,
                Path = path,
                AuditOnlyIfChanged = auditOnlyIfChanged,
                IsAddedByDefault = false,
                Condition = condition
            };

            // The indexer overwrites any descriptor already stored under this name, so the last
            // call for a given property path wins. A default property registered by the
            // constructor is replaced here and marked IsAddedByDefault = false, which means
            // ClearDefaultAuditProperties no longer removes it.
            _auditableProperties[propertyName] = descriptor;
            return this;
        }

        /// <summary>
        /// Sets a custom audit property for a model-specific property.
        /// </summary>
        /// <typeparam name="TTranslator">The type of the audit value translator.</typeparam>
        /// <typeparam name="TModelSpecificType">The type of the model-specific type.</typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <param name="condition">The condition for auditing the property.</param>
        /// <param name="title">The title of the property.</param>
        /// <param name="auditOnlyIfChanged">Indicates whether to audit only if the property has changed.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithCustomAuditProperty<TTranslator, TModelSpecificType, TProperty>(
            Expression<Func<TModelSpecificType, TProperty>> action,
            Func<TModel, bool> condition,
            string title, 
            bool auditOnlyIfChanged = true)
            where TTranslator : IAuditValTRanlator
        {
            // Forwards with the argument order changed: condition comes before title in this
            // overload family, unlike the TModel overloads.
            return WithCustomAuditProperty(action, condition, title, auditOnlyIfChanged, typeof(TTranslator));
        }

        /// <summary>
        /// Sets a custom audit property for a model-specific property.
        /// </summary>
        /// <typeparam name="TModelSpecificType">The type of the model-specific type.</typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <param name="condition">The condition for auditing the property.</param>
        /// <param name="title">The title of the property.</param>
        /// <param name="auditOnlyIfChanged">Indicates whether to audit only if the property has changed.</param>
        /// <param name="translator">The audit value translator for the property.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithCustomAuditProperty<TModelSpecificType, TProperty>(
            Expression<Func<TModelSpecificType, TProperty>> action,
            Func<TModel, bool> condition,
            string title, 
            bool auditOnlyIfChanged = true,
            Type translator = null)
        {
            // The expression is resolved against TModelSpecificType rather than TModel, so the
            // path may name a member that exists only on a derived or related type.
            // SpecificModelType records which type that is, and condition is still evaluated
            // against TModel.
            var propertyName = MemberPathResolver.GetMemberPath<TModelSpecificType, TProperty>(action, out var path);
            var descriptor = new AuditablePropertyDescriptor<TModel>
            {
                PropertyName = propertyName,
                Title = title ?? propertyName,
                Translator = translator,
                Path = path,
                AuditOnlyIfChanged = auditOnlyIfChanged,
                IsAddedByDefault = false,
                SpecificModelType = typeof(TModelSpecificType),
                Condition = condition
            };

            // Same overwrite rule as the TModel overload: the key is only the member path, so a
            // model-specific registration replaces a TModel registration with an identical path,
            // and vice versa, even though SpecificModelType differs.
            _auditableProperties[propertyName] = descriptor;
            return this;
        }

        /// <summary>
        /// Sets the object type property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithObjectTypeProperty<TProperty>(Expression<Func<TModel, TProperty>> action)
        {
            ObjectTypePropertyName = CreateObjectPropertyConfiguration(action);
            return this;
        }

        /// <summary>
        /// Sets the object type property.
        /// </summary>
        /// <typeparam name="TTranslator">The type of the audit value translator.</typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithObjectTypeProperty<TTranslator, TProperty>(Expression<Func<TModel, TProperty>> action) where TTranslator : IAuditValTRanlator
        {
            ObjectTypePropertyName = CreateObjectPropertyConfiguration(action, typeof(TTranslator));
            return this;
        }

        /// <summary>
        /// Sets an explicit object type.
        /// </summary>
        /// <param name="objectType">The object type.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithExplicitObjectType(string objectType)
        {
            // Defaults to "Settings"; a null here is stored and replaces that default.
            ExplicitObjectType = objectType;
            return this;
        }

        /// <summary>
        /// Sets the object folder path property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithObjectFolderPathProperty<TProperty>(Expression<Func<TModel, TProperty>> action)
        {
            ObjectFolderPathPropertyName = CreateObjectPropertyConfiguration(action);
            return this;
        }

        /// <summary>
        /// Sets the object folder path property.
        /// </summary>
        /// <typeparam name="TTranslator">The type of the audit value translator.</typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithObjectFolderPathProperty<TTranslator, TProperty>(Expression<Func<TModel, TProperty>> action) where TTranslator : IAuditValTRanlator
        {
            ObjectFolderPathPropertyName = CreateObjectPropertyConfiguration(action, typeof(TTranslator));
            return this;
        }

        /// <summary>
        /// Sets the object GUID property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithObjectGuidProperty<TProperty>(Expression<Func<TModel, TProperty>> action)
        {
            ObjectGuidPropertyName = CreateObjectPropertyConfiguration(action);
            return this;
        }

        /// <summary>
        /// Sets an explicit object GUID.
        /// </summary>
        /// <param name="objectGuid">The object GUID.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithExplicitObjectGuid(string objectGuid)
        {
            // No value is set by default, so this stays null until called.
            ExplicitObjectGuid = objectGuid;
            return this;
        }

        /// <summary>
        /// Sets the object GUID property.
        /// </summary>
        /// <typeparam name="TTranslator">The type of the audit value translator.</typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithObjectGuidProperty<TTranslator, TProperty>(Expression<Func<TModel, TProperty>> action) where TTranslator : IAuditValTRanlator
        {
            ObjectGuidPropertyName = CreateObjectPropertyConfiguration(action, typeof(TTranslator));
            return this;
        }

        /// <summary>
        /// Sets the object name property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithObjectNameProperty<TProperty>(Expression<Func<TModel, TProperty>> action)
        {
            ObjectNamePropertyName = CreateObjectPropertyConfiguration(action);
            return this;
        }

        /// <summary>
        /// Sets the object name property.
        /// </summary>
        /// <typeparam name="TTranslator">The type of the audit value translator.</typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithObjectNameProperty<TTranslator, TProperty>(Expression<Func<TModel, TProperty>> action) where TTranslator : IAuditValTRanlator
        {
            ObjectNamePropertyName = CreateObjectPropertyConfiguration(action, typeof(TTranslator));
            return this;
        }

        /// <summary>
        /// Adds a custom audit details appender.
        /// </summary>
        /// <param name="customAuditDetailsAppender">The custom audit details appender to add.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> WithCustomAuditDetailsAppender(CustomAuditDetailsAppender<TModel> customAuditDetailsAppender)
        {
            CustomAuditDetailsAppenders.Add(customAuditDetailsAppender);
            return this;
        }

        /// <summary>
        /// Excludes a property from being audited.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="action">The property expression.</param>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> ExcludeAuditProperty<TProperty>(Expression<Func<TModel, TProperty>> action)
        {
            // The lookup key is the member path returned by the resolver, the same string used as
            // the key when properties are added, so excluding works for paths registered by the
            // factory or by WithCustomAuditProperty on TModel. A path that is not present is
            // ignored, so excluding twice is harmless.
            var propertyName = MemberPathResolver.GetMemberPath<TModel, TProperty>(action);
            // Dictionary.Remove already returns false for a missing key, so the ContainsKey guard
            // changes nothing in behaviour; it only avoids a second lookup when the key is absent.
            if (_auditableProperties.ContainsKey(propertyName)) _auditableProperties.Remove(propertyName);
            return this;
        }

        /// <summary>
        /// Clears the default audit properties.
        /// </summary>
        /// <returns>The configured instance of AuditDetailsBuilderConfig.</returns>
        public AuditDetailsBuilderConfig<TModel> ClearDefaultAuditProperties()
        {
            // The names are copied with ToList before any removal, because removing from a
            // Dictionary while enumerating its Values throws InvalidOperationException. Only
            // entries still flagged IsAddedByDefault go; properties registered through
            // WithCustomAuditProperty survive, including ones that replaced a default entry of the
            // same name.
            foreach (var propertyName in _auditableProperties.Values.Where(property => property.IsAddedByDefault)
                                                              .Select(property => property.PropertyName)
                                                              .ToList())
            {
                var removed = _auditableProperties.Remove(propertyName);
            }

            return this;
        }

        /// <summary>
        /// Gets the entity name.
        /// </summary>
        /// <returns>The entity name.</returns>
        public string GetEntityName()
        {
            // Passes an empty module name, so a resolver given through WithEntityName(Func) must
            // handle an empty argument; the fixed-name overload ignores it.
            return EntityNameResolver(string.Empty);
        }

        /// <summary>
        /// Gets the entity name.
        /// </summary>
        /// <param name="moduleName">The name of the module.</param>
        /// <returns>The entity name.</returns>
        public string GetEntityName(string moduleName)
        {
            return EntityNameResolver(moduleName);
        }

        /// <summary>
        /// Object properties (type, GUID, name, folder path) are held apart from the auditable set;
        /// they carry no title or condition, and setting one twice replaces the earlier descriptor.
        /// </summary>
        private PropertyDescriptor CreateObjectPropertyConfiguration<TProperty>(Expression<Func<TModel, TProperty>> action, Type translator = null)
        {
            var propertyName = MemberPathResolver.GetMemberPath<TModel, TProperty>(action, out var path);
            return new PropertyDescriptor
            {
                PropertyName = propertyName,
                Translator = translator,
                Path = path
            };
        }
    }
}
