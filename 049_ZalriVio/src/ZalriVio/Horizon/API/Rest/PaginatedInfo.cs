/*
 * Plain data classes that Newtonsoft.Json maps to and from the snake_case JSON bodies of a REST
 * API. The first class maps its keys with JsonProperty attributes. The others name their
 * properties exactly like the JSON keys, so the default name mapping matches without attributes.
 * Settings objects nest: customization settings hold a clone-prep object, NICs hold label specs,
 * and storage settings hold datastores. Two classes use Newtonsoft's ShouldSerialize convention to
 * leave a zero-valued count out of the JSON they produce.
 */
namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Every counter is a long mapped by an explicit JsonProperty name. A key missing from the
    /// response leaves the property at 0, so an absent metric looks the same as a measured zero.
    /// </summary>
    public class PcoipPerformanceData
    {
        [Newtonsoft.Json.JsonProperty("audio_bytes_received")]
        public long AudioBytesReceived {get; set;}
        [Newtonsoft.Json.JsonProperty("audio_bytes_sent")]
        public long AudioBytesSent {get; set;}
        [Newtonsoft.Json.JsonProperty("audio_rx_bandwidth")]
        public long AudioRxBandwidth {get; set;}
        [Newtonsoft.Json.JsonProperty("audio_tx_bandwidth")]
        public long AudioTxBandwidth {get; set;}
        [Newtonsoft.Json.JsonProperty("audio_tx_bandwidth_limit")]
        public long AudioTxBandwidthLimit {get; set;}
        [Newtonsoft.Json.JsonProperty("general_bytes_received")]
        public long GeneralBytesReceived {get; set;}
        [Newtonsoft.Json.JsonProperty("general_bytes_sent")]
        public long GeneralBytesSent {get; set;}
        [Newtonsoft.Json.JsonProperty("general_duration_seconds")]
        public long GeneralDurationSeconds {get; set;}
        [Newtonsoft.Json.JsonProperty("general_packets_received")]
        public long GeneralPacketsReceived {get; set;}
        [Newtonsoft.Json.JsonProperty("general_packets_sent")]
        public long GeneralPacketsSent {get; set;}
        [Newtonsoft.Json.JsonProperty("general_rx_packets_lost")]
        public long GeneralRxPacketsLost {get; set;}
        [Newtonsoft.Json.JsonProperty("general_tx_packets_lost")]
        public long GeneralTxPacketsLost {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_active_minimum_quality")]
        public long ImagingActiveMinimumQuality {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_apex2800_offload")]
        public long ImagingApex2800Offload {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_bytes_received")]
        public long ImagingBytesReceived {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_bytes_sent")]
        public long ImagingBytesSent {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_decoder_capability")]
        public long ImagingDecoderCapability {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_encoded_frames")]
        public long ImagingEncodedFrames {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_megapixel")]
        public long ImagingMegapixel {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_negative_acknowledgements")]
        public long ImagingNegativeAcknowledgements {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_rx_bandwidth")]
        public long ImagingRxBandwidth {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_svga_dev_tap_frames")]
        public long ImagingSvgaDevTapFrames {get; set;}
        [Newtonsoft.Json.JsonProperty("imaging_tx_bandwidth")]
        public long ImagingTxBandwidth {get; set;}
        [Newtonsoft.Json.JsonProperty("network_round_trip_latency")]
        public long NetworkRoundTripLatency {get; set;}
        [Newtonsoft.Json.JsonProperty("network_rx_bandwidth")]
        public long NetworkRxBandwidth {get; set;}
        [Newtonsoft.Json.JsonProperty("network_rx_bandwidth_peak")]
        public long NetworkRxBandwidthPeak {get; set;}
        [Newtonsoft.Json.JsonProperty("network_rx_packet_loss")]
        public long NetworkRxPacketLoss {get; set;}
        [Newtonsoft.Json.JsonProperty("network_tx_bandwidth")]
        public long NetworkTxBandwidth {get; set;}
        [Newtonsoft.Json.JsonProperty("network_tx_bandwidth_active_limit")]
        public long NetworkTxBandwidthActiveLimit {get; set;}
        [Newtonsoft.Json.JsonProperty("network_tx_bandwidth_limit")]
        public long NetworkTxBandwidthLimit {get; set;}
        [Newtonsoft.Json.JsonProperty("network_tx_packet_loss")]
        public long NetworkTxPacketLoss {get; set;}
        [Newtonsoft.Json.JsonProperty("usb_bytes_received")]
        public long UsbBytesReceived {get; set;}
        [Newtonsoft.Json.JsonProperty("usb_bytes_sent")]
        public long UsbBytesSent {get; set;}
        [Newtonsoft.Json.JsonProperty("usb_rx_bandwidth")]
        public long UsbRxBandwidth {get; set;}
        [Newtonsoft.Json.JsonProperty("usb_tx_bandwidth")]
        public long UsbTxBandwidth {get; set;}
    }

    /// <summary>
    /// The property names are the JSON keys themselves, as in the sample above, so renaming a
    /// property changes the wire name. Any script key missing from the JSON stays null.
    /// </summary>
    public class Customization_script_settings
    {
        /*
        {
      "post_synchronization_script_name" : "string",
      "post_synchronization_script_parameters" : "string",
      "power_off_script_name" : "string",
      "power_off_script_parameters" : "string"
    }
        */
        public string post_synchronization_script_name {get;set;}
        public string post_synchronization_script_parameters {get;set;}
        public string power_off_script_name {get;set;}
        public string power_off_script_parameters {get;set;}
    }

    public class Cloneprep_customization_settings
    {
       public string priming_computer_account {get;set;}
    }
    /// <summary>
    /// Mirrors the sample object above field for field. reuse_pre_existing_accounts is a plain bool
    /// with no ShouldSerialize method, so it is always written and defaults to false when read from
    /// JSON that omits it.
    /// </summary>
    public class Customization_settings
    {
        /*
    {
      "ad_container_rdn" : "string",
      "ad_site_name" : "string",
      "cloneprep_customization_settings" : {
        "priming_computer_account" : "string"
      },
      "customization_type" : "string",
      "instant_clone_domain_account_id" : "string",
      "reuse_pre_existing_accounts" : false,
      "sysprep_customization_spec_id" : "string"
    }
    */ 
    public string ad_container_rdn {get;set;}
    public string ad_site_name {get;set;}

    /// <summary>
    /// Nested object that stays null when the JSON has no cloneprep_customization_settings key, so
    /// check it before reading priming_computer_account.
    /// </summary>
    public Cloneprep_customization_settings cloneprep_customization_settings {get;set;}

    public string customization_type {get;set;}
    public string instant_clone_domain_account_id {get;set;}
    public bool reuse_pre_existing_accounts {get;set;}
    public string sysprep_customization_spec_id {get;set;}

    }
    public class Network_label_assignment_specs
    {
        /*
        {
            "enabled" : false,
            "max_label" : 0,
            "max_label_type" : "string",
            "network_label_name" : "string"
    }
        */
       public bool enabled {get;set;}
       public int max_label {get;set;}
       public string max_label_type {get;set;}
       public string network_label_name {get;set;}
       /// <summary>
       /// Newtonsoft calls ShouldSerialize followed by the property name before writing that
       /// property. Returning false for 0 drops the key: max_label = 0 produces no "max_label"
       /// entry, while max_label = 5 writes "max_label":5. An explicit zero therefore can never be
       /// sent.
       /// </summary>
       public bool ShouldSerializemax_label()
       {
            return max_label != 0;
       }
    }

    public class Nics
    {
        public string network_interface_card_id {get;set;}
        /// <summary>
        /// One NIC can carry several label assignment specs. The list is null until it is assigned
        /// or deserialized.
        /// </summary>
        public System.Collections.Generic.IList<Network_label_assignment_specs> network_label_assignment_specs
        {get;set;}
    }
    public class Pattern_naming_settings
    {
        public int max_number_of_rds_servers {get;set;}
        public string naming_pattern {get;set;}
        /// <summary>
        /// Same ShouldSerialize convention as in the label specs: a count of 0 leaves
        /// max_number_of_rds_servers out of the output, and any other value, such as 3, is written
        /// as is.
        /// </summary>
        public bool ShouldSerializemax_number_of_rds_servers()
        {
            return max_number_of_rds_servers != 0;
        }
    }
    /// <summary>
    /// Only the two identifiers shown in the sample are mapped. Any other key in that JSON object
    /// is not kept by this class.
    /// </summary>
    public class Provisioning_settings
    {
        /*
        "provisioning_settings" : {
        "host_or_cluster_id" : "string",
      "resource_pool_id" : "string"
    }
    */
    public string host_or_cluster_id {get;set;}
    public string resource_pool_id {get;set;}
    
    }

    /// <summary>
    /// Each element is an object holding a datastore_id, matching the sample below, rather than a
    /// bare id string.
    /// </summary>
    public class Datastores
    {
        public string datastore_id {get;set;} 
        /*
        { "datastore_id" : "string" }
        */
    }
    public class Storage_settings
    {
     /// <summary>
     /// Serialized as a JSON array of objects, for example
     /// [{"datastore_id":"a"},{"datastore_id":"b"}] for two entries.
     /// </summary>
     public System.Collections.Generic.IList<Datastores> datastores {get;set;}

      /// <summary>
      /// A single id kept apart from the datastores list. It stays null when the JSON omits it.
      /// </summary>
      public string replica_disk_datastore_id {get;set;}

    }


}
