/*
 * Describes one audited property by its name, the path segments that reach it, and a translator
 * Type, the same kind ITranslatorResolver.Resolve takes.
 */
using System;
using System.Collections.Generic;
namespace ZalriVio.Auditing.Models
{
    public class PropertyDescriptor
    {
        public string PropertyName
        {
            get;
            set;
        }

        public IEnumerable<string> Path
        {
            get;
            set;
        }

        public Type Translator
        {
            get;
            set;
        }
    }
}
