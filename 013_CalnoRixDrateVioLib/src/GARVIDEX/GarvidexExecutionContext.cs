/*
 * Carries the settings and parameters of an execution: behavior settings, general naming settings,
 * a parameter bag that round-trips through XML, and the key names of a property bag.
 * GarvidexParametersObject implements IXmlSerializable, so XmlSerializer hands the work to its
 * ReadXml and WriteXml. These look up each parameter's property descriptor in the template
 * repository by TemplateId and key, and let that property's model read or write the value.
 * SerializeParameters and DeserializeParameters wrap this as a string round trip, so TemplateId
 * must name a template the repository knows on both sides.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using CalnoRix.DrateVio.Lib.Templates;
using System.IO;
using System.Xml.Schema;
using CalnoRix.DrateVio.Lib.PropertyModel;
using System.Xml;
using System.ServiceProcess;
using CalnoRix.Security;
using CalnoRix.Computers;
using CalnoRix.Eventing;
using CalnoRix.DrateVio.Lib.Evaluation;
using CalnoRix.Threading.Jobs;
using CalnoRix.DrateVio.Lib.ActionsResults;
using CalnoRix.DrateVio.Lib.Actions;
using System.Threading;

namespace CalnoRix.DrateVio.Lib.GARVIDEX
{
    public class GarvidexBehaviorsSettings
    {
        public GarvidexBehaviorsSettings()
        {

        }


        public CalnoRix.DrateVio.Lib.Behaviors.ExecutionContext ExecutionContext { get; set; }
        public CalnoRix.DrateVio.Lib.Behaviors.eGarvidexCredentialType CredentialsType { get; set; }

        string _otherComputerDesc;
        public string OtherComputerDescription
        {
            get
            {
                return _otherComputerDesc;
            }
            set
            {
                _otherComputerDesc = value;
            }
        }

        string _credsDesc;
        public string CredentialsDescription
        {
            get
            {
                return _credsDesc;
            }
            set
            {
                _credsDesc = value;
            }
        }

        int _validityInSeconds;
        public int ValidityInSeconds
        {
            get
            {
                return _validityInSeconds;
            }
            set
            {
                _validityInSeconds = value;
            }
        }

        int _timeoutInSeconds;
        public int TimeoutInSeconds
        {
            get
            {
                return _timeoutInSeconds;
            }
            set
            {
                _timeoutInSeconds = value;
            }
        }

        /// <summary>
        /// Resets to agent context and default credentials, with zero validity and zero timeout.
        /// </summary>
        public void Clear()
        {
            ExecutionContext = CalnoRix.DrateVio.Lib.Behaviors.ExecutionContext.Agent;
            CredentialsType = CalnoRix.DrateVio.Lib.Behaviors.eGarvidexCredentialType.Default;
            ValidityInSeconds = 0;
            TimeoutInSeconds = 0;
            // Chained assignment: both descriptions end as string.Empty.
            OtherComputerDescription = CredentialsDescription = string.Empty;
        }
    }

    public class GarvidexGeneralSettings
    {
        string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        string _desc;
        public string Description
        {
            get
            {
                return _desc;
            }
            set
            {
                _desc = value;
            }
        }

        string _id;
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Resets to null, unlike GarvidexBehaviorsSettings.Clear, which uses empty strings.
        /// </summary>
        public void Clear()
        {
            Name = null;
            Description = null;
            Id = null;
        }
    }

    public class GarvidexParametersObject : IXmlSerializable
    {
        public GarvidexParametersObject()
        {
            // XmlSerializer uses this constructor, so ReadXml always has a dictionary to fill.
            this.Parameters = new Dictionary<string,object>();
        }

        public GarvidexParametersObject(string templateId, Dictionary<string, object> parameters)
        {
            this.TemplateId = templateId;
            // Keeps the caller's dictionary itself, so later changes by the caller show here. A
            // null dictionary makes WriteXml throw when it enumerates Parameters.
            this.Parameters = parameters;
        }

        string _templateId;
        public string TemplateId
        {
            get
            {
                return _templateId;
            }
            set
            {
                _templateId = value;
            }
        }

        Dictionary<string, object> _parameters;
        public Dictionary<string, object> Parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
            }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// IXmlSerializable expects null here.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            var repo = TemplateRepository.Repository;
            // Read before ReadStartElement moves past the root's start tag. Every key below is
            // resolved against this TemplateId.
            TemplateId = reader.GetAttribute("TemplateId");
            reader.ReadStartElement();
            // Each pass consumes one child element, either through the property model or through
            // ReadOuterXml, until an end tag or the end of input.
            while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
            {
                try
                {
                    // A key the template doesn't describe is skipped whole, which leaves the
                    // reader after that element.
                    string key = reader.GetAttribute("Key");
                    var desc = repo.GetTemplatePropertyDescriptor(TemplateId, key);
                    if (desc == null)
                    {
                        reader.ReadOuterXml();
                        continue;
                    }
                    // The model reads the whole Param element as its value without checking the
                    // element name. This matches WriteXml, which writes the value as the element's
                    // content.
                    object val = desc.Model.DeserializeValue(reader);
                    Parameters[key] = val;
                    // Skips whitespace after a value. An end tag met here is the root's, after the
                    // last Param, and it is consumed.
                    while (reader.NodeType == XmlNodeType.Whitespace)
                    {
                        reader.Read();
                    }
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.Read();
                    }
                }
                catch (Exception ex)
                {
                    // One bad element is traced and skipped so the other parameters still load. A
                    // failure while skipping is swallowed too.
                    try
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message);
                        reader.ReadOuterXml();
                    }
                    catch { }
                }
            }
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            var repo = TemplateRepository.Repository;
            // XmlSerializer has already opened the root element, so this attribute lands on it and
            // each parameter becomes a Param child.
            writer.WriteAttributeString("TemplateId", this.TemplateId);
            foreach (var valPair in Parameters)
            {
                writer.WriteStartElement("Param");
                writer.WriteAttributeString("Key", valPair.Key);
                
                // Every key must be described by the template; a null descriptor throws here. If
                // the model can't serialize the value, the Param element is left empty.
                repo.GetTemplatePropertyDescriptor(TemplateId, valPair.Key).Model.SerializeValue(writer, valPair.Value);
                writer.WriteEndElement();
            }
        }

        #endregion

        public static string SerializeParameters(string templateId, Dictionary<string, object> parameters)
        {
            GarvidexParametersObject obj = new GarvidexParametersObject();
            obj.TemplateId = templateId;
            obj.Parameters = parameters;
            // Because the type implements IXmlSerializable, the serializer calls WriteXml and
            // ReadXml, and the root element is named after the class.
            XmlSerializer ser = new XmlSerializer(typeof(GarvidexParametersObject));
            StringBuilder result = new StringBuilder();
            // StringWriter reports UTF-16, so the XML declaration in the result names utf-16.
            TextWriter writer = new StringWriter(result);
            ser.Serialize(writer, obj);

            return result.ToString();
        }

        public static Dictionary<string, object> DeserializeParameters(string parameters, out string templateId)
        {
            XmlSerializer ser = new XmlSerializer(typeof(GarvidexParametersObject));
            StringReader reader = new StringReader(parameters);
            // ReadXml needs the same templates registered here as at serialization. Keys it can't
            // resolve are dropped without an error.
            GarvidexParametersObject obj = (GarvidexParametersObject)ser.Deserialize(reader);
            templateId = obj.TemplateId;
            return obj.Parameters; 
        }
    }

    /// <summary>
    /// Names used as property-bag keys; each constant's value equals its name.
    /// </summary>
    public class GARVIDEXPropertyBagSchema
    {
        public const string TemplateId = "TemplateId";
        public const string GARVIDEXId = "GARVIDEXId";
        public const string ChecklistId = "ChecklistId";
        public const string RecordId = "RecordId";
        public const string InputStringDictionary = "InputStringDictionary";
        public const string HasCredentials = "HasCredentials";
        public const string AltUser = "AltUser";
        public const string AltDomain = "AltDomain";
        public const string AltPassword = "AltPassword";
        public const string TargetAgentId = "TargetAgentId";
        public const string TimeoutMinutes = "TimeoutMinutes";
        public const string ValidityMinutes = "ValidityMinutes";
        public const string EvaluationRulesXML = "EvaluationRulesXML";
        public const string EvaluationResultItem = "EvaluationResultItem";
        public const string UBID = "UBID";
    }
}
