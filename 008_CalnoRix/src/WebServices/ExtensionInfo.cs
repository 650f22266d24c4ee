/*
 * Describes one SOAP extension registration: the service type, and either a method with its
 * attribute or a security id string. It also says whether the registration is enabled and which
 * extension type it belongs to. Every property except ExtensionType can only be set by a
 * constructor. ClientSoapExtensionBase.ValidateExtensionInfo accepts an info only when its
 * ExtensionType equals the extension's runtime type.
 */
using System;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Security.Cryptography;
using System.Web.Services.Description;
using System.Web.Services.Configuration;
using System.Reflection;
using CalnoRix.Security.Sessions;
using log4net;
using Microsoft.Win32;

namespace CalnoRix.WebServices
{
    public class ExtensionInfo
    {

        private Type serviceTypeValue;
        private LogicalMethodInfo methodInfoValue;
        private SoapExtensionAttribute attributeValue;

        private string secIdValue;
        private bool isEnabledValue;
        private bool isMethodInitializerValue;
        private Type extensionTypeValue;

        public ExtensionInfo()
        {
        }

        /// <summary>
        /// Method-level registration: the service type comes from the method's declaring type, and
        /// IsMethodInitializer is set to true. Passing a null methodInfo throws
        /// NullReferenceException.
        /// </summary>
        public ExtensionInfo(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            this.MethodInfo = methodInfo;
            this.ServiceType = methodInfo.DeclaringType;
            this.Attribute = attribute;
            this.IsEnabled = true;
            this.IsMethodInitializer = true;
        }

        /// <summary>
        /// Type-level registration: IsMethodInitializer keeps its default of false, and MethodInfo
        /// and Attribute stay null.
        /// </summary>
        public ExtensionInfo(Type serviceType, string secId)
        {
            this.ServiceType = serviceType;
            this.SecId = secId;
            this.IsEnabled = true;
        }
        public Type ServiceType
        {
            get { return serviceTypeValue; }
            private set { serviceTypeValue = value; }
        }

        public LogicalMethodInfo MethodInfo
        {
            get { return methodInfoValue; }
            private set { methodInfoValue = value; }
        }

        public SoapExtensionAttribute Attribute
        {
            get { return attributeValue; }
            private set { attributeValue = value; }
        }

        public string SecId
        {
            get { return secIdValue; }
            private set { secIdValue = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabledValue; }
            private set { isEnabledValue = value; }
        }

        public bool IsMethodInitializer
        {
            get { return isMethodInitializerValue; }
            private set { isMethodInitializerValue = value; }
        }

        /// <summary>
        /// The only property with a public setter, so it can be assigned after construction. While
        /// it is null, ValidateExtensionInfo rejects the info.
        /// </summary>
        public Type ExtensionType
        {
            get { return extensionTypeValue; }
            set { extensionTypeValue = value; }
        }
    }

}
