using CalnoRix.DrateVio.Lib.PropertyModel;
using System;
using System.Collections.Generic;

namespace CalnoRix.DrateVio.Lib
{
    /// <summary>
    /// Interface for Template Repository
    /// </summary>
    public interface ITemplateRepository
    {
        /// <summary>
        /// Gets the categories.
        /// </summary>
        /// <returns>List of the template categories</returns>
        List<string> GetCategories();
        /// <summary>
        /// Gets all templates for the specified category.
        /// </summary>
        /// <param name="categoryId">The Category ID.</param>
        /// <returns>Lsit of all templates inside the category</returns>
        List<TemplateDescriptor> GetTemplatesForCategory(string categoryId);
        /// <summary>
        /// Gets the template descriptor by the Template ID.
        /// </summary>
        /// <param name="templateId">The template identifier.</param>
        /// <returns>Template Descriptor or <see cref="null"/></returns>
        TemplateDescriptor GetTemplateById(string templateId);
        /// <summary>
        /// Builds a property model descriptor from the given type; the sibling ModelFromObjectType
        /// takes a type too, so pick the one matching the caller's intent.
        /// </summary>
        PropertyModelDescriptor ModelFromType(Type item);
        PropertyModelDescriptor ModelFromObjectType(Type item);
        /// <summary>
        /// Resolves a template descriptor directly from its implementing type rather than by
        /// template ID.
        /// </summary>
        TemplateDescriptor GetTemplateDescriptorFromType(Type templateType);
        /// <summary>
        /// Looks up a single parameter descriptor by template ID and property name.
        /// </summary>
        TemplateParamenterDescriptor GetTemplatePropertyDescriptor(string templateId, string propertyName);
    }
}
