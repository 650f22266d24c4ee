/*
 * Shared request base adding a channel name and an optional request id to ErrorBase's failure
 * fields.
 */
using System;
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public abstract class BaseRequest: ErrorBase
    {
        [JsonProperty("channel_name")]
        public string ChannelName { get; set; }
        [JsonProperty("cu-request-id")]
        public Guid? RequestId { get; set; }
    }
}
