using System.Linq;
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class BlastPerformanceData
    {
        /// <summary>
        /// The number of bytes the agent has received of audio data.
        /// </summary>
        [JsonProperty("audio_bytes_received")]
        public long AudioBytesReceived { get; set; }

        /// <summary>
        /// The number of bytes the agent has transmitted of audio data.
        /// </summary>
        [JsonProperty("audio_bytes_transmitted")]
        public long AudioBytesTransmitted { get; set; }

        /// <summary>
        /// The number of bytes received of virtual channel data.
        /// </summary>
        [JsonProperty("cdr_bytes_received")]
        public long CdrBytesReceived { get; set; }

        /// <summary>
        /// The number of bytes transmitted of virtual channel data.
        /// </summary>
        [JsonProperty("cdr_bytes_transmitted")]
        public long CdrBytesTransmitted { get; set; }

        /// <summary>
        /// The number of bytes the agent has received of imaging data.
        /// </summary>
        [JsonProperty("imaging_bytes_received")]
        public long ImagingBytesReceived { get; set; }

        /// <summary>
        /// The number of bytes the agent has transmitted of imaging data.
        /// </summary>
        [JsonProperty("imaging_bytes_transmitted")]
        public long ImagingBytesTransmitted { get; set; }

        /// <summary>
        /// The encoder the server will use. This metric is only sampled at startup and reconnect.
        /// </summary>
        [JsonProperty("imaging_encoder_type")]
        public string ImagingEncoderType { get; set; }

        /// <summary>
        /// Frames per second of imaging the agent is sending.
        /// </summary>
        [JsonProperty("imaging_frames_per_second")]
        public long ImagingFramesPerSecond { get; set; }

        /// <summary>
        /// The bandwidth of the uplink in bytes. This metric is only sampled at startup and reconnect.
        /// </summary>
        [JsonProperty("session_bandwidth_uplink")]
        public long SessionBandwidthUplink { get; set; }

        /// <summary>
        /// The number of bytes the agent has transmitted.
        /// </summary>
        [JsonProperty("session_bytes_transmitted")]
        public long SessionBytesTransmitted { get; set; }

        /// <summary>
        /// The current packet loss rate from the agent, represented as a fraction multiplied by 10000.
        /// </summary>
        [JsonProperty("session_packet_loss_uplink")]
        public long SessionPacketLossUplink { get; set; }

        /// <summary>
        /// The UDP round trip latency between the agent and Edge Security Gateway, in milliseconds. This metric is only sampled at startup and reconnect.
        /// </summary>
        [JsonProperty("session_round_trip_time")]
        public long SessionRoundTripTime { get; set; }
    }

    /// <summary>
    /// Performance metrics for a PCoIP session.
    /// </summary>
    public class PcoipPerformanceData
    {
        /// <summary>
        /// The number of bytes the agent has received of audio data.
        /// </summary>
        [JsonProperty("audio_bytes_received")]
        public long AudioBytesReceived { get; set; }

        /// <summary>
        /// The number of bytes the agent has transmitted of audio data.
        /// </summary>
        [JsonProperty("audio_bytes_sent")]
        public long AudioBytesSent { get; set; }

        /// <summary>
        /// The receiving bandwidth of audio in the session, in bits per second.
        /// </summary>
        [JsonProperty("audio_rx_bandwidth")]
        public long AudioRxBandwidth { get; set; }

        /// <summary>
        /// The transmitting bandwidth of audio in the session, in bits per second.
        /// </summary>
        [JsonProperty("audio_tx_bandwidth")]
        public long AudioTxBandwidth { get; set; }

        /// <summary>
        /// The transmitting bandwidth limit to be set for audio in the session, in bits per second.
        /// </summary>
        [JsonProperty("audio_tx_bandwidth_limit")]
        public long AudioTxBandwidthLimit { get; set; }

        /// <summary>
        /// The number of bytes the agent has received on the general channel, which supports PCoIP Ultra.
        /// </summary>
        [JsonProperty("general_bytes_received")]
        public long GeneralBytesReceived { get; set; }

        /// <summary>
        /// The number of bytes the agent has transmitted on the general channel, which supports PCoIP Ultra.
        /// </summary>
        [JsonProperty("general_bytes_sent")]
        public long GeneralBytesSent { get; set; }

        /// <summary>
        /// The time elapsed since the session was initialized on the agent, in seconds. This metric is calculated based on the agent clock. If the clock goes backwards, the duration will always be reported as -1.
        /// </summary>
        [JsonProperty("general_duration_seconds")]
        public long GeneralDurationSeconds { get; set; }

        /// <summary>
        /// The number of packets the agent has received on the general channel, which supports PCoIP Ultra.
        /// </summary>
        [JsonProperty("general_packets_received")]
        public long GeneralPacketsReceived { get; set; }

        /// <summary>
        /// The number of packets the agent has transmitted on the general channel, which supports PCoIP Ultra.
        /// </summary>
        [JsonProperty("general_packets_sent")]
        public long GeneralPacketsSent { get; set; }

        /// <summary>
        /// The number of received packets that have been lost by the agent, represented as a fraction multiplied by 10000.
        /// </summary>
        [JsonProperty("general_rx_packets_lost")]
        public long GeneralRxPacketsLost { get; set; }

        /// <summary>
        /// The number of transmitted packets that have been lost by the agent, represented as a fraction multiplied by 10000.
        /// </summary>
        [JsonProperty("general_tx_packets_lost")]
        public long GeneralTxPacketsLost { get; set; }

        /// <summary>
        /// The active minimum imaging quality the agent has set, represented as a fraction multiplied by 10000.
        /// </summary>
        [JsonProperty("imaging_active_minimum_quality")]
        public long ImagingActiveMinimumQuality { get; set; }

        /// <summary>
        /// Indicates if imaging is offloaded using an Apex 2800 PCoIP device. -1 = unknown, 0 = no, 1 = yes
        /// </summary>
        [JsonProperty("imaging_apex2800_offload")]
        public long ImagingApex2800Offload { get; set; }

        /// <summary>
        /// The number of bytes the agent has received of imaging data.
        /// </summary>
        [JsonProperty("imaging_bytes_received")]
        public long ImagingBytesReceived { get; set; }

        /// <summary>
        /// The number of bytes the agent has transmitted of imaging data.
        /// </summary>
        [JsonProperty("imaging_bytes_sent")]
        public long ImagingBytesSent { get; set; }

        /// <summary>
        /// The capability of the agent to decode a frame based on the codec.
        /// </summary>
        [JsonProperty("imaging_decoder_capability")]
        public long ImagingDecoderCapability { get; set; }

        /// <summary>
        /// The total number of encoded imaging frames sent from the agent display to the client. Frames can be lost between the agent and the client for various reasons such as packet loss on a noisy network and the client device may sleep.
        /// </summary>
        [JsonProperty("imaging_encoded_frames")]
        public long ImagingEncodedFrames { get; set; }

        /// <summary>
        /// The number of mega pixels sent from the agent display to the client.
        /// </summary>
        [JsonProperty("imaging_megapixel")]
        public long ImagingMegapixel { get; set; }

        /// <summary>
        /// The number of imaging frames sent to the client that were either not received by the client, or were only partially received at the time the frame was dropped.
        /// </summary>
        [JsonProperty("imaging_negative_acknowledgements")]
        public long ImagingNegativeAcknowledgements { get; set; }

        /// <summary>
        /// The receiving bandwidth of imaging in the session, in bits per second.
        /// </summary>
        [JsonProperty("imaging_rx_bandwidth")]
        public long ImagingRxBandwidth { get; set; }

        /// <summary>
        /// The number of imaging tap frames encoded by the agent.
        /// </summary>
        [JsonProperty("imaging_svga_dev_tap_frames")]
        public long ImagingSvgaDevTapFrames { get; set; }

        /// <summary>
        /// The transmitting bandwidth of imaging in the session, in bits per second.
        /// </summary>
        [JsonProperty("imaging_tx_bandwidth")]
        public long ImagingTxBandwidth { get; set; }

        /// <summary>
        /// The round trip network latency in milliseconds of the session between the endpoint and the agent.
        /// </summary>
        [JsonProperty("network_round_trip_latency")]
        public long NetworkRoundTripLatency { get; set; }

        /// <summary>
        /// The aggregate receiving bandwidth of the session, in bits per second.
        /// </summary>
        [JsonProperty("network_rx_bandwidth")]
        public long NetworkRxBandwidth { get; set; }

        /// <summary>
        /// The aggregate peak receiving bandwidth of the session, in bits per second.
        /// </summary>
        [JsonProperty("network_rx_bandwidth_peak")]
        public long NetworkRxBandwidthPeak { get; set; }

        /// <summary>
        /// The received packet loss in the session, represented as a fraction multiplied by 10000. This data is missing when no session is active.
        /// </summary>
        [JsonProperty("network_rx_packet_loss")]
        public long NetworkRxPacketLoss { get; set; }

        /// <summary>
        /// The aggregate transmitting bandwidth of the session, in bits per second.
        /// </summary>
        [JsonProperty("network_tx_bandwidth")]
        public long NetworkTxBandwidth { get; set; }

        /// <summary>
        /// The agent's current transmitting bandwidth limit, in bits per second.
        /// </summary>
        [JsonProperty("network_tx_bandwidth_active_limit")]
        public long NetworkTxBandwidthActiveLimit { get; set; }

        /// <summary>
        /// The transmitting bandwidth limit provided by the agent, in bits per second.
        /// </summary>
        [JsonProperty("network_tx_bandwidth_limit")]
        public long NetworkTxBandwidthLimit { get; set; }

        /// <summary>
        /// The transmitted packet loss in the session, represented as a fraction multiplied by 10000. This data is missing when no session is active.
        /// </summary>
        [JsonProperty("network_tx_packet_loss")]
        public long NetworkTxPacketLoss { get; set; }

        /// <summary>
        /// The number of bytes the agent has received of USB data.
        /// </summary>
        [JsonProperty("usb_bytes_received")]
        public long UsbBytesReceived { get; set; }

        /// <summary>
        /// The number of bytes the agent has transmitted of USB data.
        /// </summary>
        [JsonProperty("usb_bytes_sent")]
        public long UsbBytesSent { get; set; }

        /// <summary>
        /// The receiving bandwidth of USB in the session, in bits per second.
        /// </summary>
        [JsonProperty("usb_rx_bandwidth")]
        public long UsbRxBandwidth { get; set; }

        /// <summary>
        /// The transmitting bandwidth of USB in the session, in bits per second.
        /// </summary>
        [JsonProperty("usb_tx_bandwidth")]
        public long UsbTxBandwidth { get; set; }
    }
}
