/*
 * Base class whose InvokeServiceMethod override attaches a TokenAuthenticationBehavior, built on
 * ApiTokenProviderFactory.Instance, to the client's endpoint before delegating to the base call.
 */
using System;
using System.ServiceModel;
using ZalriVio.PowerShell.Common.ApiToken;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    /// <summary>
    /// a base class for API token (secured) cmdlets 
    /// </summary>
    public abstract  class SecuredZalriVioPSCmdlet : ZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Protected Methods

        protected override void InvokeServiceMethod<TService>(
            ClientBase<TService> client, Action<TService> action)
        {
            // The proxies are shared singletons, so the same client arrives on every call. This
            // type check adds the behavior only once, because the type-keyed behavior collection
            // rejects a second entry of the same type.
            if (!client.ChannelFactory.Endpoint.EndpointBehaviors.Contains(typeof(TokenAuthenticationBehavior)))
            {
                client.ChannelFactory.Endpoint.EndpointBehaviors.Add(
                    new TokenAuthenticationBehavior(
                        new TokenAuthenticationMessageInspector(
                            ApiTokenProviderFactory.Instance)));
            }
            base.InvokeServiceMethod(client, action);
        }
        #endregion
        #endregion
    }
        
}
