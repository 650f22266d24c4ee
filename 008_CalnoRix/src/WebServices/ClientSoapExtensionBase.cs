/*
 * Common base for the client SOAP extensions. It gets initializers from HttpClientSecurityFactory,
 * keyed by the concrete extension type and the service type. It accepts only ExtensionInfo built
 * for that exact type, and it provides an RSA provider holding a fixed public key for checking
 * server signatures.
 */
using System;
using System.Security.Principal;
using System.Web.Services.Protocols;
using CalnoRix.Security.Sessions;
using CalnoRix.Common;
using System.Web;

namespace CalnoRix.WebServices
{
    public abstract class ClientSoapExtensionBase : SoapExtensionBase
    {
      /// <summary>
      /// Holds only a modulus and exponent, so the provider built from it can verify signatures but
      /// cannot sign.
      /// </summary>
      private string pubKeyItx = "<RSAKeyValue><Modulus>54e5A/9zR9/Tgo2nGinD5MayBtJ0O0goSDruBkZp9SkJUv7jGBoL/dRh0vFOPqZNI2ihJki2kuiuZJ40jgvzeYj3jQoUddwACPZlU10ZguRpB/cjIvsQNwGx/ia2fATRTwRESk1GWISl4k5LHZM0kELA79gsRYVPU6PAeLXiskM=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
   
        
        
        protected ClientSoapExtensionBase()
            : base()
        {
        }

        #region SoapExtension
        public override object GetInitializer(Type serviceType)
        {
            return HttpClientSecurityFactory.GetExtension(GetType(), serviceType);
        }

        /// <summary>
        /// Uses the method's declaring type, so method-level and type-level initialization go to
        /// the same factory lookup.
        /// </summary>
        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            return HttpClientSecurityFactory.GetExtension(GetType(), methodInfo.DeclaringType);
        }

        protected override bool ValidateExtensionInfo(ExtensionInfo info)
        {
            if (info != null && info.ExtensionType != null)
            {
                // Requires an exact type match: a derived extension type does not match its base.
                return GetType() == info.ExtensionType;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Each call returns a new provider. Callers dispose it, as the using blocks do.
        /// </summary>
        protected override System.Security.Cryptography.RSACryptoServiceProvider GetRSAProvider()
        {
            System.Security.Cryptography.RSACryptoServiceProvider provider = new System.Security.Cryptography.RSACryptoServiceProvider();

            provider.FromXmlString(pubKeyItx);
            
            return provider;
        }
    }
}
