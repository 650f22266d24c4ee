using System;
using System.Collections.Generic;

namespace CalnoRix.DrateVio.Lib
{
    /// <summary>
    /// A template as the repository knows it: its id (the type's GUID), name, category, type and
    /// parameters by property name.
    /// </summary>
    public class TemplateDescriptor
    {
        public TemplateDescriptor(Type templateType, string name, string category)
        {
            Id = templateType.GUID;
            TemplateType = templateType;
            Name = name;
            Category = category;
            Parameters = new Dictionary<string, TemplateParamenterDescriptor>(StringComparer.OrdinalIgnoreCase);
        }

        public Guid Id { get; private set; }

        public string Name { get; private set; }

        public string Category { get; private set; }

        public Type TemplateType { get; private set; }

        public Dictionary<string, TemplateParamenterDescriptor> Parameters { get; private set; }
    }
}
