/*
 * Holds an incident action's settings and converts its parameters between a name/value dictionary,
 * an XML byte array and the mail settings object ActionParams. SerializeParameters turns a
 * dictionary into ActionParametersProperty pairs and stores them as XML bytes in
 * ActionParameterByteArr. DeserializeParameters turns those bytes back into a dictionary.
 * GetActiontParamsForMail picks the source: an XML string in ActionParameter is parsed directly,
 * otherwise the stored dictionary is used together with an app setting and the SMTP sender. Both
 * XML helpers retry a failing XmlSerializer call up to three times, pausing one second after each
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using CalnoRix.Core.SMTPSettings;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
    [DataContract]
    public class ActionInfo
    {
        [DataMember]
        [XmlAttribute]
        public Guid OrganizationId { get; set; }

        [XmlAttribute]
        [DataMember]
        public int ActionType { get; set; }

        [DataMember]
        [XmlAttribute]
        public string ActionParameter { get; set; }

        /// <summary>
        /// As an XmlAttribute this byte array is written by XmlSerializer as base64 text.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public byte[] ActionParameterByteArr { get; set; }

        [DataMember]
        [XmlAttribute]
        public int MaxRepettions { get; set; }

        /// <summary>
        /// Each dictionary entry becomes a Name/Value pair, because XmlSerializer cannot serialize
        /// a Dictionary. The resulting bytes replace any previous ActionParameterByteArr. An empty
        /// dictionary still produces bytes for an empty list, not null.
        /// </summary>
        public void SerializeParameters(Dictionary<string, string> dict)
        {
            var propertiesSerialized = new List<ActionParametersProperty>();

            foreach (var keyValue in dict)
            {
                propertiesSerialized.Add(new ActionParametersProperty(keyValue.Key, keyValue.Value));
            }

            ActionParameterByteArr = SerializeObjectToByteArr(propertiesSerialized);
        }

        // Serialize object in generic function.
        private byte[] SerializeObjectToByteArr(object p_object)
        {
            var l_type = p_object.GetType();
            XmlSerializer l_serializer = null;
            // Up to three attempts. Each failure decrements nRetry and sleeps one second before
            // the check, so the third failure throws after about three seconds of waiting in
            // total. It throws a SerializationException that wraps the exception from that last
            // attempt.
            int nRetry = 3;
            while (nRetry > 0)
            {
                try
                {
                    using (var l_memStream = new MemoryStream())
                    {
                        l_serializer = new XmlSerializer(l_type);
                        // No XML declaration and no indentation. CheckCharacters makes the writer
                        // throw on characters XML does not allow, and that failure then goes
                        // through the retry path.
                        var l_XMLWriterSettings = new XmlWriterSettings()
                        {
                            CheckCharacters = true,
                            OmitXmlDeclaration = true,
                            Indent = false
                        };
                        using (var l_XMLWritter = XmlWriter.Create(l_memStream, l_XMLWriterSettings))
                        {
                            l_serializer.Serialize(l_XMLWritter, p_object);
                        }
                        // The writer has been disposed by this point, so its buffered output is
                        // already flushed into the stream before ToArray copies it.
                        return l_memStream.ToArray();
                    }
                }
                catch (FileNotFoundException ex) // cache corrupted?
                {
                    nRetry--;
                    System.Threading.Thread.Sleep(1000);
                    if (nRetry == 0)
                    {
                        throw new System.Runtime.Serialization.SerializationException("Failed to serialize.", ex);
                    }
                }
                catch (Exception ex)
                {
                    nRetry--;
                    System.Threading.Thread.Sleep(1000);
                    if (nRetry == 0)
                    {
                        throw new System.Runtime.Serialization.SerializationException("Failed to serialize.", ex);

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ActionParameter wins whenever it is non-null, even if the byte array is also set. The
        /// byte array dictionary is read only when ActionParameter is null.
        /// </summary>
        public ActionParams GetActiontParamsForMail()
        {
            if (!IsActionParameter())
            {
                return GetActionParameterFromDict();
            }
            else
            {
                return GetActionParameterParams();
            }
        }

        public ActionParams GetActionParameterParams()
        {

            XmlDocument doc = new XmlDocument();
            // Any failure to load the string as XML returns null instead of an exception.
            try
            {
                doc.LoadXml(ActionParameter);
            }
            catch (Exception)
            {
                return null;
            }
            // Only the first Params element is read. User_IDs, Template_Path, Message_Subject,
            // Message_Body and Send_From are dereferenced directly, so each child must be present.
            // BccAddresses and ReplyTo may be absent and then stay null. All values are trimmed.
            var parms = doc.GetElementsByTagName("Params")[0];
            string sUserIDsBuf = parms["User_IDs"].InnerText.Trim();
            string sTemplatePathBuf = parms["Template_Path"].InnerText.Trim();
            string sMessageSubjectBuf = parms["Message_Subject"].InnerText.Trim();
            string sMessageTextBuf = parms["Message_Body"].InnerText.Trim();
            string fromEmail = parms["Send_From"].InnerText.Trim();
            var bccAddresses = parms["BccAddresses"]?.InnerText?.Trim();
            var replyTo = parms["ReplyTo"]?.InnerText?.Trim();

            return new ActionParams(sUserIDsBuf, sTemplatePathBuf, sMessageSubjectBuf, sMessageTextBuf, fromEmail, bccAddresses, replyTo);
        }

        /// <summary>
        /// EmailTo, Subject and Message are required keys, since the dictionary indexer throws when
        /// a key is absent. BccAddresses and ReplyTo are optional. For example, {EmailTo:"a",
        /// Subject:"s", Message:"m"} gives an ActionParams with null bcc and replyTo.
        /// </summary>
        private ActionParams GetActionParameterFromDict()
        {
            var dict = DeserializeParameters();
            var sUserIDsBuf = dict["EmailTo"];
            // The template path comes from the IncidentsTextFile app setting rather than from the
            // stored parameters.
            var sTemplatePathBuf = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["IncidentsTextFile"]);
            var sMessageSubjectBuf = dict["Subject"];
            var sMessageTextBuf = dict["Message"];
            // The sender is null when no SMTP settings object is returned.
            var fromEmail = SMTPSettingsInfo.GetSMTPSettingsInfo()?.SenderEmail;
            var bccAddresses = dict.GetValueOrDefault("BccAddresses");
            var replyTo = dict.GetValueOrDefault("ReplyTo");

            return new ActionParams(sUserIDsBuf, sTemplatePathBuf, sMessageSubjectBuf, sMessageTextBuf, fromEmail, bccAddresses, replyTo);
        }

        /// <summary>
        /// Throws when no byte array is stored.
        /// </summary>
        public Dictionary<string, string> DeserializeParameters()
        {
            if (ActionParameterByteArr == null)
            {
                throw new System.Exception("ActionParameterByteArr is null");
            }

            List<ActionParametersProperty> listOfProperties = DeserializeObjectFromByteArray(typeof(List<ActionParametersProperty>), ActionParameterByteArr) as List<ActionParametersProperty>;
            var dict = new Dictionary<string, string>();

            foreach(ActionParametersProperty actionProperty in listOfProperties)
            {
                // Duplicate names keep the last value: the pairs (To,a) then (To,b) give To=b.
                dict[actionProperty.Name] = actionProperty.Value;
            }

            return dict;

        }

        // Deserialize object in generic function.
        private object DeserializeObjectFromByteArray(Type p_type, byte[] p_byteArr)
        {
            // The outer catch turns every failure into a logged warning and a null result,
            // including the SerializationException thrown after the third failed attempt. Callers
            // therefore receive null rather than an exception from this helper.
            try
            {
                if (p_byteArr == null)
                    return null;

                object parsedObj = null;
                int nRetry = 3;
                // Same three-attempt, one-second-pause retry as serialization. Each attempt reads
                // the bytes through a new MemoryStream positioned at the start.
                while (nRetry > 0)
                {
                    try
                    {
                        using (var l_memStream = new MemoryStream(p_byteArr))
                        {
                            var l_serializer = new XmlSerializer(p_type);
                            return l_serializer.Deserialize(l_memStream);
                        }
                    }
                    catch (FileNotFoundException ex) // cache corrupted?
                    {
                        nRetry--;
                        System.Threading.Thread.Sleep(1000);
                        if (nRetry == 0)
                        {
                            throw new System.Runtime.Serialization.SerializationException("Failed to deserialize.", ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        nRetry--;
                        System.Threading.Thread.Sleep(1000);
                        if (nRetry == 0)
                        {
                            throw new System.Runtime.Serialization.SerializationException("Failed to deserialize.", ex);

                        }
                    }
                }
                
                return parsedObj;
            }
            catch(Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during desirialize property\r\nError: " + ex.Message);
                return null;
            }
        }

        public bool IsActionParameterByteArr()
        {
            return ActionParameterByteArr != null;
        }

        public bool IsActionParameter()
        {
            return ActionParameter != null;
        }
    }

    [Serializable]
    public class ActionParametersProperty
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to rebuild list items when
        /// deserializing.
        /// </summary>
        public ActionParametersProperty(){}

        public ActionParametersProperty(string name, string value)
        {
            Name = name;
            Value = value;
        }
        
        public string Name { get; set; }
        
        public string Value { get; set; }
    }

    /// <summary>
    /// Read-only bundle of mail fields. Both builders above pass a template path into templateText.
    /// </summary>
    public class ActionParams
    {
        public readonly string userIDs;
        public readonly string templateText;
        public readonly string subject;
        public readonly string body;
        public readonly string sender;
        public readonly string bccAddresses;
        public readonly string replyTo;

        public ActionParams(string userIDs, string templateText, string subject, string body, string sender, string bccAddresses, string replyTo)
        {
            this.userIDs = userIDs;
            this.templateText = templateText;
            this.subject = subject;
            this.body = body;
            this.sender = sender;
            this.bccAddresses = bccAddresses;
            this.replyTo = replyTo;
        }
    }
}
