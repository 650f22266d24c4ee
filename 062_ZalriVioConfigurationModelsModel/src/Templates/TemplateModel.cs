/*
 * Message template: id, type, format, name, subject, body, default flag and minimum supported
 * version, all set in the constructor and exposed through read-only properties. Equality and
 * hashing are hand-written. GetKey returns the template id, so keyed lookups go by id while Equals
 * goes by content.
 */
using System;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.Templates
{
    public class TemplateModel : IEquatable<TemplateModel>, ICoreKeyedModel
    {
        private readonly string _templateId;

        private readonly TemplateType _templateType;

        private readonly TemplateFormatType _formatType;

        private readonly string _name;

        private readonly string _subject;

        private readonly string _body;

        private readonly bool _isDefault;
        
        private readonly string _minSupportedVersion;

        public TemplateModel(string templateId, TemplateType templateType, TemplateFormatType formatType, string name,
            string subject, string body, bool isDefault, string minSupportedVersion)
        {
            _templateId = templateId;
            _templateType = templateType;
            _formatType = formatType;
            _name = name;
            _subject = subject;
            _body = body;
            _isDefault = isDefault;
            _minSupportedVersion = minSupportedVersion;
        }

        public static int ConfigurationVersion => 1;

        public string TemplateId => _templateId;

        public TemplateType TemplateType => _templateType;

        public TemplateFormatType FormatType => _formatType;

        public string Name => _name;

        public string Subject => _subject;

        public string Body => _body;

        /// <summary>
        /// Virtual so that a subclass such as DefaultTemplateModel can force the value; GetHashCode
        /// reads this property rather than the field, so an override feeds into the hash.
        /// </summary>
        public virtual bool IsDefault => _isDefault;
        
        public string MinSupportedVersion => _minSupportedVersion;

        public override bool Equals(object obj)
        {
            // Null or a non-TemplateModel gives null here and returns false.
            var other = obj as TemplateModel;

            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }

        public bool Equals(TemplateModel other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Only name, subject and body decide equality; two templates with different ids,
            // types, formats or default flags but the same text are equal.
            return this.Name == other.Name && this.Subject == other.Subject && this.Body == other.Body;
        }

        /// <summary>
        /// Folds all eight values into one int by repeated multiply-and-add from a fixed seed.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 2119180225;
            hashCode = hashCode * -1521134295 + this.TemplateId.GetHashCode();
            hashCode = hashCode * -1521134295 + this.TemplateType.GetHashCode();
            hashCode = hashCode * -1521134295 + this.FormatType.GetHashCode();
            // When Name is null, the ?. makes the whole sum null and GetValueOrDefault turns it
            // into 0, so the hash built so far is dropped and mixing restarts; Subject, Body and
            // MinSupportedVersion work the same way.
            hashCode = (hashCode * -1521134295 + this.Name?.GetHashCode()).GetValueOrDefault();
            hashCode = (hashCode * -1521134295 + this.Subject?.GetHashCode()).GetValueOrDefault();
            hashCode = (hashCode * -1521134295 + this.Body?.GetHashCode()).GetValueOrDefault();
            hashCode = hashCode * -1521134295 + this.IsDefault.GetHashCode();
            hashCode = (hashCode * -1521134295 + this.MinSupportedVersion?.GetHashCode()).GetValueOrDefault();
            return hashCode;
        }

        public string GetKey() => this.TemplateId;
    }
}
