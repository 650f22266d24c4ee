/*
 * Registers SOAP extension types with the web services configuration at run time and maps client
 * types to ExtensionInfo records that carry a security id. RegisterWebServiceClient first enables
 * the extension, which adds it to the SoapExtensionTypes collection once per type, and then
 * records the client with its id. GetExtension answers from the shared clients dictionary. For an
 * unregistered client it falls back to the client's SecureHttpAttribute and caches the result when
 * that attribute names the requested extension type. Both dictionaries are static and shared by
 * all callers.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Security.Permissions;
using System.Web.Services.Configuration;
using System.Web.Services.Protocols;

namespace CalnoRix.WebServices
{
    /// <summary>
    /// Manages a registration factory to support multiply webservice clients in one class without any code changing.
    /// </summary>
    public class HttpClientSecurityFactory
    {
        #region Fields
        /// <summary>
        /// Tracks which extension types were already added to configuration; it is also the lock
        /// target that serializes those additions.
        /// </summary>
        private static Dictionary<Type, bool> enabled = new Dictionary<Type, bool>();
        private static Dictionary<Type, ExtensionInfo> clients = new Dictionary<Type, ExtensionInfo>();
        #endregion

        /// <summary>
        /// Registers a webservice client.
        /// </summary>
        /// <typeparam name="T">The type of the soap extension.</typeparam>
        /// <param name="client">The type of the client.</param>
        /// <param name="secId">The security sId.</param>
        public static void RegisterWebServiceClient<T>(Type client, string secId) where T : SoapExtension
        {
            // The extension is added to configuration before the client is recorded.
            EnableSoapExtension<T>();
            registerClient(client, secId);
        }

        /// <summary>
        /// Enables the soap extension.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static void EnableSoapExtension<T>() where T : SoapExtension
        {
            lock (enabled)
            {
                // A repeated call for the same type returns here, so the type is never added
                // twice.
                if (enabled.ContainsKey(typeof(T)))
                {
                    return;
                }
                AddSoapExtension(typeof(T), 1, PriorityGroup.High);
                enabled[typeof(T)] = true;
            }
        }

        /// <summary>
        /// Gets the extension.
        /// </summary>
        /// <param name="extensionType">Type of the extension.</param>
        /// <param name="clientType">Type of the client.</param>
        /// <returns></returns>
        public static ExtensionInfo GetExtension(Type extensionType, Type clientType)
        {
            ExtensionInfo info;
            // A cached entry is returned without comparing its ExtensionType with extensionType.
            if (!clients.TryGetValue(clientType, out info))
            {
                object[] atts = clientType.GetCustomAttributes(typeof(SecureHttpAttribute), true);
                if (atts != null && atts.Length > 0)
                {
                    // Only the first attribute found, inherited ones included, is used. With no
                    // attribute, or a different ExtensionType, info stays null and null is
                    // returned.
                    SecureHttpAttribute att = atts[0] as SecureHttpAttribute;
                    if (att.ExtensionType != null)
                    {
                        if (extensionType == att.ExtensionType)
                        {
                            info = new ExtensionInfo(clientType, att.Sid);
                            info.ExtensionType = att.ExtensionType;
                            clients[clientType] = info;
                            return info;
                        }
                    }
                }

            }
            return info;
        }

        private static void registerClient(Type client, string secId)
        {
            // Replaces any earlier entry for the same client, including one cached from the
            // attribute.
            clients[client] = new ExtensionInfo(client, secId);
        }


        /// <summary>
        /// Adds the soap extension.
        /// </summary>
        /// <param name="type">The soap extension's type.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="group">The group.</param>
        [ReflectionPermission(SecurityAction.Demand, Unrestricted = true)]
        static void AddSoapExtension(Type type, int priority, PriorityGroup group)
        {
            if (!type.IsSubclassOf(typeof(SoapExtension)))
            {
                throw new ArgumentException("Type must be derived from SoapException.", "type");
            }
            if (priority < 1)
            {
                throw new ArgumentOutOfRangeException("priority", priority,
                    "Priority must be greater or equal to 1.");
            }

            WebServicesSection current = WebServicesSection.Current;

            // The loaded section's collection is read-only, so clearing its non-public bReadOnly
            // field lets the Add below succeed.
            typeof(ConfigurationElementCollection).GetField("bReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(current.SoapExtensionTypes, false);

            current.SoapExtensionTypes.Add(new SoapExtensionTypeElement(type, priority, group));

            // Clears the modified state and restores read-only so the collection again looks like
            // loaded configuration; the invoke results are unused.
            object resetObj = typeof(ConfigurationElement).GetMethod("ResetModified", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(current.SoapExtensionTypes, null);
            object setRo = typeof(ConfigurationElement).GetMethod("SetReadOnly", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(current.SoapExtensionTypes, null);
        }
    }
}
