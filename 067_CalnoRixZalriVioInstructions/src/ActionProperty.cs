/*
 * Stores one named setting of an action as a type-tagged string, so a value of any supported type
 * can travel through data contract serialization and be rebuilt later. SetValue records the
 * runtime type as a numeric code plus an assembly-qualified name and turns the value into text:
 * ticks for DateTime and TimeSpan, XML for objects, and ToString for everything else. When
 * IsSecured is set, it then encrypts that text. GetValue runs the same steps backward: decrypt,
 * read the type code, then parse or deserialize. IsSecured must therefore match its setting at
 * write time, because it alone decides whether the stored text is decrypted.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

using CalnoRix.Reflection;
using CalnoRix.General;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Instructions
{
    [DataContract]
    public class ActionProperty
    {
        #region Public Properties
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ActionPropertyType PropertyType { get; set; }

        [DataMember]
        public bool IsSecured { get; set; }

        /// <summary>
        /// Serialized text of the value, already encrypted if IsSecured was true when it was
        /// written, so read it through GetValue rather than directly.
        /// </summary>
        [DataMember]
        public string StringValue { get; set; }

        /// <summary>
        /// Numeric form of the PrimitiveTypeCode chosen in SetValue; GetValue casts it back to
        /// choose the parse path.
        /// </summary>
        [DataMember]
        public uint TypeCode { get; set; }

        /// <summary>
        /// Assembly-qualified name of the value's runtime type, read back only in the Object case
        /// so the type can be resolved before XML deserialization.
        /// </summary>
        [DataMember]
        public string TypeName { get; set; }

        /// <summary>
        /// True for a property that sets the action up (filled when the action is composed, not
        /// asked of the user when it runs).
        /// </summary>
        [DataMember]
        public bool IsSetupProperty { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so data contract serialization leaves it out and a copy
        /// made that way arrives with Description null.
        /// </summary>
        public string Description { get; set; }

        #endregion

        #region .ctor

        public ActionProperty() { }

        public ActionProperty(string name)
        {
            Name = name;
        }

        public ActionProperty(string name, ActionPropertyType propertyType)
        {
            Name = name;
            PropertyType = propertyType;
        }

        public ActionProperty(string name, bool isSecured)
        {
            Name = name;
            IsSecured = isSecured;
        }

        public ActionProperty(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public ActionProperty(string name, bool isSecured, string description)
        {
            Name = name;
            IsSecured = isSecured;
            Description = description;
        }

        public ActionProperty(string name, ActionPropertyType propertyType, bool isSecured)
        {
            Name = name;
            PropertyType = propertyType;
            IsSecured = isSecured;
        }

        public ActionProperty(string name, ActionPropertyType propertyType, string propDesc)
        {
            Name = name;
            PropertyType = propertyType;
            Description = propDesc;
        }

        public ActionProperty(string name, ActionPropertyType propertyType, bool isSecured, string description)
        {
            Name = name;
            PropertyType = propertyType;
            IsSecured = isSecured;
            Description = description;
        }

        #endregion  

        #region Value
        /// <summary>
        /// Goes through GetValue and then Convert.ChangeType, so a stored int can be read as long
        /// or string. A null result gives default(T), for example 0 for int. A non-IConvertible
        /// object only passes when it is already of type T; otherwise Convert.ChangeType throws.
        /// </summary>
        public T GetValueAs<T>()
        {
            object value = GetValue();

            if (value != null)
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }

            return default(T);
        }

        public object GetValue()
        {
            string value = StringValue;
            
            if (IsSecured)
            {
                // Decryption comes before the type switch because every parse path below expects
                // the plain text that SetValue produced before it encrypted.
                value = DecryptStringValue(value);
            }

            PrimitiveTypeCode valueTypeCode = (PrimitiveTypeCode)TypeCode;

            switch (valueTypeCode)
            {
                case PrimitiveTypeCode.Empty:
                    return null;

                case PrimitiveTypeCode.Object:
                    Type objectType;

                    if (TryGetType(TypeName, out objectType))
                    {
                        // If TypeName cannot be resolved, this branch is skipped and the caller
                        // gets null rather than an exception.
                        return XmlDesirialize(objectType, value);
                    }

                    return null;

                case PrimitiveTypeCode.TimeSpan:
                    return StringValueToTimeSpan(value);

                case PrimitiveTypeCode.DateTime:
                    return StringValueToDateTime(value);

                default:
                    // Parses with Convert.ChangeType under the current culture, mirroring the
                    // ToString in SetValue; for example, an int 42 is stored as "42" and comes
                    // back as 42.
                    return ConvertSimpleType(valueTypeCode, value);
            }
        }

        /// <summary>
        /// Unlike the parse helpers, which fall back to defaults, a decryption failure is rethrown
        /// wrapped, so GetValue throws when the stored text cannot be decrypted.
        /// </summary>
        private string DecryptStringValue(string sVal)
        {
            try
            {
                return PasswordRegularEncryptor.DecryptString(sVal);
            }
            catch (Exception e)
            {
                throw new Exception("Unexpected error has occurred during Dencrypt String Value.", e);
            }
        }

        private DateTime StringValueToDateTime(string sVal)
        {
            try
            {
                // The text is read as a tick count; for example, "10000000" becomes one second
                // past DateTime's zero point. Text that is not a number logs a warning and yields
                // DateTime.MinValue.
                long value = Convert.ToInt64(sVal);
                return new DateTime(value);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error has occurred during StringValue To DateTime\r\nError: " + e.Message);
                return DateTime.MinValue;
            }
        }

        private TimeSpan StringValueToTimeSpan(string sVal)
        {
            try
            {
                // Same tick format as DateTimeToStringValue uses on write; "10000000" gives a
                // one-second TimeSpan, and bad text gives TimeSpan.MinValue after a warning.
                long value = Convert.ToInt64(sVal);
                return new TimeSpan(value);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error has occurred during StringValue To TimeSpan\r\nError: " + e.Message);
                return TimeSpan.MinValue;
            }
        }

        private object ConvertSimpleType(PrimitiveTypeCode typeCode, string sVal)
        {
            Type convertType = PrimitiveTypeResolver.GetTypeFromCode(typeCode);
            return Convert.ChangeType(sVal, convertType);
        }

        /// <summary>
        /// Returns null for empty text, and also returns null after all retries fail. The outer
        /// catch turns the final SerializationException into a warning, so callers of GetValue
        /// never see a deserialization exception from here.
        /// </summary>
        private object XmlDesirialize(Type objectType, string sVal)
        {
            try
            {
                if (String.IsNullOrEmpty(sVal))
                {
                    return null;
                }

                XmlSerializer serialiser = null;
                object deserializedObject = null;

                // Up to ten attempts, each failure waiting one second, so a value that never
                // parses blocks the caller for about ten seconds before null is returned.
                int retryCount = 10;
                while (retryCount > 0)
                {
                    try
                    {
                        serialiser = new XmlSerializer(objectType);

                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        // With DTDs prohibited and no resolver, text containing a DOCTYPE makes
                        // reading throw, and that counts as a failed attempt like any other.
                        readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                        readerSettings.XmlResolver = null;

                        using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(sVal), readerSettings))
                        {
                            deserializedObject = serialiser.Deserialize(reader);
                        }
                        // Setting the counter to zero is what ends the loop after a successful
                        // read.
                        retryCount = 0;
                    }
                    catch (System.IO.FileNotFoundException fe)
                    {
                        System.Diagnostics.Trace.WriteLine(sxEventLog.GetExceptionDescription(fe));
                        retryCount--;
                        System.Threading.Thread.Sleep(1000);
                        if (retryCount == 0)
                        {
                            throw new System.Runtime.Serialization.SerializationException("Failed to deserialize.", fe);
                        }
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine(sxEventLog.GetExceptionDescription(e));
                        retryCount--;
                        System.Threading.Thread.Sleep(1000);
                        if (retryCount == 0)
                        {
                            throw new System.Runtime.Serialization.SerializationException("Failed to deserialize.", e);
                        }
                    }
                }
                return deserializedObject;
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error has occurred during desirialize property\r\nError: " + e.Message);
                return null;
            }
        }

        private bool TryGetType(string p, out Type objectType)
        {
            objectType = null;
            try
            {
                // The second argument makes a missing type throw rather than return null, and the
                // third ignores case in the name; any exception becomes false.
                objectType = Type.GetType(p, true, true);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The one-argument form always passes true for throwing, so conversion or encryption
        /// errors reach the caller.
        /// </summary>
        public void SetValue(object value)
        {
            PrimitiveTypeCode typeCode = PrimitiveTypeResolver.GetTypeCode(value);
            SetValue(value, typeCode, true);
        }

        public void SetValue(object value, bool throwException)
        {
            PrimitiveTypeCode typeCode = PrimitiveTypeResolver.GetTypeCode(value);
            SetValue(value, typeCode, throwException);
        }

        /// <summary>
        /// Shared worker for both public overloads; throwException only changes how the final error
        /// is reported, not what is written before it.
        /// </summary>
        private void SetValue(object value, PrimitiveTypeCode typeCode, bool throwException)
        {
            try
            {
                // A null value clears all three value fields and skips encryption, so a secured
                // property holding null keeps a null StringValue.
                if (value == null)
                {
                    SetNullValue();
                    return;
                }

                // TypeName and TypeCode are written before the text is produced, so if conversion
                // throws they already describe the new value while StringValue still holds its
                // earlier text.
                TypeName = value.GetType().AssemblyQualifiedName;
                TypeCode = (uint)typeCode;

                switch (typeCode)
                {
                    case PrimitiveTypeCode.Empty:
                        SetNullValue();
                        break;

                    case PrimitiveTypeCode.Object:
                        StringValue = XmlSirialize(value);
                        // An object that serializes to nothing is stored as null, so GetValue
                        // later returns null for it.
                        if (String.IsNullOrEmpty(StringValue))
                        {
                            SetNullValue();
                        }
                        break;

                    case PrimitiveTypeCode.DateTime:
                        StringValue = DateTimeToStringValue((DateTime)value);
                        break;

                    case PrimitiveTypeCode.TimeSpan:
                        StringValue = TimeSpanToStringValue((TimeSpan)value);
                        break;

                    default:
                        // Every other type code is kept as its ToString text, which
                        // ConvertSimpleType parses back using the type that the same code resolves
                        // to.
                        StringValue = value.ToString();
                        break;
                }

                // Encryption runs last, over whatever text the switch produced, and replaces
                // StringValue in place.
                if (IsSecured)
                {
                    EncryptStringValue();
                }
            }
            catch (Exception e)
            {
                // Clears the value fields only when no text was stored, so an earlier non-empty
                // StringValue survives a failed write.
                if (String.IsNullOrEmpty(StringValue))
                {
                    SetNullValue();
                }

                	// With throwException false, the failure is logged as a warning and the call
                	// returns normally.
                	if (!throwException)
                	{
                			sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error has occurred during TimeSpan To StringValue\r\nError: " + e.Message);
                	}
                	else
                	{
                			throw new Exception("Unexpected error has occurred during set property value.", e);
                	}
            }
        }

        private void EncryptStringValue()
        {
            try
            {
                StringValue = PasswordRegularEncryptor.EncryptString(StringValue);
            }
            catch (Exception e)
            {
                throw new Exception("Unexpected error has occurred during Encrypt String Value.", e);
            }
        }

        private string TimeSpanToStringValue(TimeSpan val)
        {
            try
            {
                // Stores the tick count as text, for example TimeSpan.FromSeconds(1) becomes
                // "10000000", which StringValueToTimeSpan reads back.
                return val.Ticks.ToString();
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error has occurred during TimeSpan To StringValue\r\nError: " + e.Message);
                return string.Empty;
            }
        }

        private string DateTimeToStringValue(DateTime val)
        {
            try
            {
                return val.Ticks.ToString();
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error has occurred during DateTime To StringValue\r\nError: " + e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Serializes with XmlSerializer for the value's runtime type. It retries up to ten times
        /// with a one-second pause after each failure, and after the tenth failure it throws
        /// SerializationException, which SetValue's catch then handles.
        /// </summary>
        private string XmlSirialize(object value)
        {
            Type objectType = value.GetType();
            XmlSerializer serialiser = null;

            System.Text.StringBuilder sb = null;

            int retryCount = 10;
            while (retryCount > 0)
            {
                try
                {
                    serialiser = new XmlSerializer(objectType);

                    sb = new System.Text.StringBuilder();

                    System.IO.StringWriter outStream = new System.IO.StringWriter(sb);
                    serialiser.Serialize(outStream, value);
                    retryCount = 0;
                }
                catch (System.IO.FileNotFoundException fe)
                {
                    System.Diagnostics.Trace.WriteLine(sxEventLog.GetExceptionDescription(fe));
                    retryCount--;
                    System.Threading.Thread.Sleep(1000);
                    if (retryCount == 0)
                    {
                        throw new System.Runtime.Serialization.SerializationException("Failed to serialize.", fe);
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(sxEventLog.GetExceptionDescription(e));
                    retryCount--;
                    System.Threading.Thread.Sleep(1000);
                    if (retryCount == 0)
                    {
                        throw new System.Runtime.Serialization.SerializationException("Failed to serialize.", e);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Resets the stored value, the type code and the type name together, so GetValue sees the
        /// code cast from zero rather than a stale type name.
        /// </summary>
        private void SetNullValue()
        {
            StringValue = null;
            TypeCode = 0;
            TypeName = null;
        }
        #endregion

        /// <summary>
        /// Copies every property into a new instance, including Description. The value keeps its
        /// stored string form, so nothing is decrypted or re-encrypted along the way.
        /// </summary>
        public ActionProperty Clone()
        {
            return new ActionProperty()
            {
                Description = this.Description,
                IsSecured = this.IsSecured,
                Name = this.Name,
                PropertyType = this.PropertyType,
                StringValue = this.StringValue,
                TypeCode = this.TypeCode,
                TypeName = this.TypeName,
                IsSetupProperty = this.IsSetupProperty

            };
        }
    }
}
