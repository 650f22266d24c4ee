namespace HorizonViewAccessor.ViewApiService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class BlastPerformanceData : DynamicData {
        
        private long estimatedThroughputField;
        
        private bool estimatedThroughputFieldSpecified;
        
        private long estimatedFPSField;
        
        private bool estimatedFPSFieldSpecified;
        
        private long estimatedRTTField;
        
        private bool estimatedRTTFieldSpecified;
        
        private long estimatedBandwidthField;
        
        private bool estimatedBandwidthFieldSpecified;
        
        private BlastSessionStatistics blastSessionStatisticsField;
        
        private BlastImagingStatistics blastImagingStatisticsField;
        
        private BlastAudioStatistics blastAudioStatisticsField;
        
        private BlastCDRStatistics blastCDRStatisticsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long estimatedThroughput {
            get {
                return this.estimatedThroughputField;
            }
            set {
                this.estimatedThroughputField = value;
                this.RaisePropertyChanged("estimatedThroughput");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool estimatedThroughputSpecified {
            get {
                return this.estimatedThroughputFieldSpecified;
            }
            set {
                this.estimatedThroughputFieldSpecified = value;
                this.RaisePropertyChanged("estimatedThroughputSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long estimatedFPS {
            get {
                return this.estimatedFPSField;
            }
            set {
                this.estimatedFPSField = value;
                this.RaisePropertyChanged("estimatedFPS");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool estimatedFPSSpecified {
            get {
                return this.estimatedFPSFieldSpecified;
            }
            set {
                this.estimatedFPSFieldSpecified = value;
                this.RaisePropertyChanged("estimatedFPSSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long estimatedRTT {
            get {
                return this.estimatedRTTField;
            }
            set {
                this.estimatedRTTField = value;
                this.RaisePropertyChanged("estimatedRTT");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool estimatedRTTSpecified {
            get {
                return this.estimatedRTTFieldSpecified;
            }
            set {
                this.estimatedRTTFieldSpecified = value;
                this.RaisePropertyChanged("estimatedRTTSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public long estimatedBandwidth {
            get {
                return this.estimatedBandwidthField;
            }
            set {
                this.estimatedBandwidthField = value;
                this.RaisePropertyChanged("estimatedBandwidth");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool estimatedBandwidthSpecified {
            get {
                return this.estimatedBandwidthFieldSpecified;
            }
            set {
                this.estimatedBandwidthFieldSpecified = value;
                this.RaisePropertyChanged("estimatedBandwidthSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public BlastSessionStatistics blastSessionStatistics {
            get {
                return this.blastSessionStatisticsField;
            }
            set {
                this.blastSessionStatisticsField = value;
                this.RaisePropertyChanged("blastSessionStatistics");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public BlastImagingStatistics blastImagingStatistics {
            get {
                return this.blastImagingStatisticsField;
            }
            set {
                this.blastImagingStatisticsField = value;
                this.RaisePropertyChanged("blastImagingStatistics");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public BlastAudioStatistics blastAudioStatistics {
            get {
                return this.blastAudioStatisticsField;
            }
            set {
                this.blastAudioStatisticsField = value;
                this.RaisePropertyChanged("blastAudioStatistics");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public BlastCDRStatistics blastCDRStatistics {
            get {
                return this.blastCDRStatisticsField;
            }
            set {
                this.blastCDRStatisticsField = value;
                this.RaisePropertyChanged("blastCDRStatistics");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class BlastSessionStatistics : DynamicData {
        
        private long roundTripTimeField;
        
        private bool roundTripTimeFieldSpecified;
        
        private long bandwidthUplinkField;
        
        private bool bandwidthUplinkFieldSpecified;
        
        private long packetLossUplinkField;
        
        private bool packetLossUplinkFieldSpecified;
        
        private long bytesTransmittedField;
        
        private bool bytesTransmittedFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long roundTripTime {
            get {
                return this.roundTripTimeField;
            }
            set {
                this.roundTripTimeField = value;
                this.RaisePropertyChanged("roundTripTime");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool roundTripTimeSpecified {
            get {
                return this.roundTripTimeFieldSpecified;
            }
            set {
                this.roundTripTimeFieldSpecified = value;
                this.RaisePropertyChanged("roundTripTimeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long bandwidthUplink {
            get {
                return this.bandwidthUplinkField;
            }
            set {
                this.bandwidthUplinkField = value;
                this.RaisePropertyChanged("bandwidthUplink");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bandwidthUplinkSpecified {
            get {
                return this.bandwidthUplinkFieldSpecified;
            }
            set {
                this.bandwidthUplinkFieldSpecified = value;
                this.RaisePropertyChanged("bandwidthUplinkSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long packetLossUplink {
            get {
                return this.packetLossUplinkField;
            }
            set {
                this.packetLossUplinkField = value;
                this.RaisePropertyChanged("packetLossUplink");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool packetLossUplinkSpecified {
            get {
                return this.packetLossUplinkFieldSpecified;
            }
            set {
                this.packetLossUplinkFieldSpecified = value;
                this.RaisePropertyChanged("packetLossUplinkSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public long bytesTransmitted {
            get {
                return this.bytesTransmittedField;
            }
            set {
                this.bytesTransmittedField = value;
                this.RaisePropertyChanged("bytesTransmitted");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesTransmittedSpecified {
            get {
                return this.bytesTransmittedFieldSpecified;
            }
            set {
                this.bytesTransmittedFieldSpecified = value;
                this.RaisePropertyChanged("bytesTransmittedSpecified");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class BlastImagingStatistics : DynamicData {
        
        private long framesPerSecondField;
        
        private bool framesPerSecondFieldSpecified;
        
        private long bytesReceivedField;
        
        private bool bytesReceivedFieldSpecified;
        
        private long bytesTransmittedField;
        
        private bool bytesTransmittedFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long framesPerSecond {
            get {
                return this.framesPerSecondField;
            }
            set {
                this.framesPerSecondField = value;
                this.RaisePropertyChanged("framesPerSecond");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool framesPerSecondSpecified {
            get {
                return this.framesPerSecondFieldSpecified;
            }
            set {
                this.framesPerSecondFieldSpecified = value;
                this.RaisePropertyChanged("framesPerSecondSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long bytesReceived {
            get {
                return this.bytesReceivedField;
            }
            set {
                this.bytesReceivedField = value;
                this.RaisePropertyChanged("bytesReceived");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesReceivedSpecified {
            get {
                return this.bytesReceivedFieldSpecified;
            }
            set {
                this.bytesReceivedFieldSpecified = value;
                this.RaisePropertyChanged("bytesReceivedSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long bytesTransmitted {
            get {
                return this.bytesTransmittedField;
            }
            set {
                this.bytesTransmittedField = value;
                this.RaisePropertyChanged("bytesTransmitted");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesTransmittedSpecified {
            get {
                return this.bytesTransmittedFieldSpecified;
            }
            set {
                this.bytesTransmittedFieldSpecified = value;
                this.RaisePropertyChanged("bytesTransmittedSpecified");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class BlastAudioStatistics : DynamicData {
        
        private long bytesReceivedField;
        
        private bool bytesReceivedFieldSpecified;
        
        private long bytesTransmittedField;
        
        private bool bytesTransmittedFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long bytesReceived {
            get {
                return this.bytesReceivedField;
            }
            set {
                this.bytesReceivedField = value;
                this.RaisePropertyChanged("bytesReceived");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesReceivedSpecified {
            get {
                return this.bytesReceivedFieldSpecified;
            }
            set {
                this.bytesReceivedFieldSpecified = value;
                this.RaisePropertyChanged("bytesReceivedSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long bytesTransmitted {
            get {
                return this.bytesTransmittedField;
            }
            set {
                this.bytesTransmittedField = value;
                this.RaisePropertyChanged("bytesTransmitted");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesTransmittedSpecified {
            get {
                return this.bytesTransmittedFieldSpecified;
            }
            set {
                this.bytesTransmittedFieldSpecified = value;
                this.RaisePropertyChanged("bytesTransmittedSpecified");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class BlastCDRStatistics : DynamicData {
        
        private long bytesReceivedField;
        
        private bool bytesReceivedFieldSpecified;
        
        private long bytesTransmittedField;
        
        private bool bytesTransmittedFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long bytesReceived {
            get {
                return this.bytesReceivedField;
            }
            set {
                this.bytesReceivedField = value;
                this.RaisePropertyChanged("bytesReceived");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesReceivedSpecified {
            get {
                return this.bytesReceivedFieldSpecified;
            }
            set {
                this.bytesReceivedFieldSpecified = value;
                this.RaisePropertyChanged("bytesReceivedSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long bytesTransmitted {
            get {
                return this.bytesTransmittedField;
            }
            set {
                this.bytesTransmittedField = value;
                this.RaisePropertyChanged("bytesTransmitted");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesTransmittedSpecified {
            get {
                return this.bytesTransmittedFieldSpecified;
            }
            set {
                this.bytesTransmittedFieldSpecified = value;
                this.RaisePropertyChanged("bytesTransmittedSpecified");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class PcoipPerformanceData : DynamicData {
        
        private PcoipGeneralStatistics pcoipGeneralStatisticsField;
        
        private PcoipNetworkStatistics pcoipNetworkStatisticsField;
        
        private PcoipUSBStatistics pcoipUsbStatisticsField;
        
        private PcoipAudioStatistics pcoipAudioStatisticsField;
        
        private PcoipImagingStatistics pcoipImagingStatisticsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public PcoipGeneralStatistics pcoipGeneralStatistics {
            get {
                return this.pcoipGeneralStatisticsField;
            }
            set {
                this.pcoipGeneralStatisticsField = value;
                this.RaisePropertyChanged("pcoipGeneralStatistics");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public PcoipNetworkStatistics pcoipNetworkStatistics {
            get {
                return this.pcoipNetworkStatisticsField;
            }
            set {
                this.pcoipNetworkStatisticsField = value;
                this.RaisePropertyChanged("pcoipNetworkStatistics");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public PcoipUSBStatistics pcoipUsbStatistics {
            get {
                return this.pcoipUsbStatisticsField;
            }
            set {
                this.pcoipUsbStatisticsField = value;
                this.RaisePropertyChanged("pcoipUsbStatistics");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public PcoipAudioStatistics pcoipAudioStatistics {
            get {
                return this.pcoipAudioStatisticsField;
            }
            set {
                this.pcoipAudioStatisticsField = value;
                this.RaisePropertyChanged("pcoipAudioStatistics");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public PcoipImagingStatistics pcoipImagingStatistics {
            get {
                return this.pcoipImagingStatisticsField;
            }
            set {
                this.pcoipImagingStatisticsField = value;
                this.RaisePropertyChanged("pcoipImagingStatistics");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class PcoipGeneralStatistics : DynamicData {
        
        private long durationSecondsField;
        
        private bool durationSecondsFieldSpecified;
        
        private long bytesReceivedField;
        
        private bool bytesReceivedFieldSpecified;
        
        private long bytesSentField;
        
        private bool bytesSentFieldSpecified;
        
        private long packetsReceivedField;
        
        private bool packetsReceivedFieldSpecified;
        
        private long packetsSentField;
        
        private bool packetsSentFieldSpecified;
        
        private long rxPacketsLostField;
        
        private bool rxPacketsLostFieldSpecified;
        
        private long txPacketsLostField;
        
        private bool txPacketsLostFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long durationSeconds {
            get {
                return this.durationSecondsField;
            }
            set {
                this.durationSecondsField = value;
                this.RaisePropertyChanged("durationSeconds");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool durationSecondsSpecified {
            get {
                return this.durationSecondsFieldSpecified;
            }
            set {
                this.durationSecondsFieldSpecified = value;
                this.RaisePropertyChanged("durationSecondsSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long bytesReceived {
            get {
                return this.bytesReceivedField;
            }
            set {
                this.bytesReceivedField = value;
                this.RaisePropertyChanged("bytesReceived");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesReceivedSpecified {
            get {
                return this.bytesReceivedFieldSpecified;
            }
            set {
                this.bytesReceivedFieldSpecified = value;
                this.RaisePropertyChanged("bytesReceivedSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long bytesSent {
            get {
                return this.bytesSentField;
            }
            set {
                this.bytesSentField = value;
                this.RaisePropertyChanged("bytesSent");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesSentSpecified {
            get {
                return this.bytesSentFieldSpecified;
            }
            set {
                this.bytesSentFieldSpecified = value;
                this.RaisePropertyChanged("bytesSentSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public long packetsReceived {
            get {
                return this.packetsReceivedField;
            }
            set {
                this.packetsReceivedField = value;
                this.RaisePropertyChanged("packetsReceived");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool packetsReceivedSpecified {
            get {
                return this.packetsReceivedFieldSpecified;
            }
            set {
                this.packetsReceivedFieldSpecified = value;
                this.RaisePropertyChanged("packetsReceivedSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public long packetsSent {
            get {
                return this.packetsSentField;
            }
            set {
                this.packetsSentField = value;
                this.RaisePropertyChanged("packetsSent");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool packetsSentSpecified {
            get {
                return this.packetsSentFieldSpecified;
            }
            set {
                this.packetsSentFieldSpecified = value;
                this.RaisePropertyChanged("packetsSentSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public long rxPacketsLost {
            get {
                return this.rxPacketsLostField;
            }
            set {
                this.rxPacketsLostField = value;
                this.RaisePropertyChanged("rxPacketsLost");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rxPacketsLostSpecified {
            get {
                return this.rxPacketsLostFieldSpecified;
            }
            set {
                this.rxPacketsLostFieldSpecified = value;
                this.RaisePropertyChanged("rxPacketsLostSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public long txPacketsLost {
            get {
                return this.txPacketsLostField;
            }
            set {
                this.txPacketsLostField = value;
                this.RaisePropertyChanged("txPacketsLost");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool txPacketsLostSpecified {
            get {
                return this.txPacketsLostFieldSpecified;
            }
            set {
                this.txPacketsLostFieldSpecified = value;
                this.RaisePropertyChanged("txPacketsLostSpecified");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class PcoipNetworkStatistics : DynamicData {
        
        private long roundTripLatencyField;
        
        private bool roundTripLatencyFieldSpecified;
        
        private long rxBandwidthField;
        
        private bool rxBandwidthFieldSpecified;
        
        private long rxBandwidthPeakField;
        
        private bool rxBandwidthPeakFieldSpecified;
        
        private long rxPacketLossField;
        
        private bool rxPacketLossFieldSpecified;
        
        private long txBandwidthField;
        
        private bool txBandwidthFieldSpecified;
        
        private long txBandwidthActiveLimitField;
        
        private bool txBandwidthActiveLimitFieldSpecified;
        
        private long txBandwidthLimitField;
        
        private bool txBandwidthLimitFieldSpecified;
        
        private long txPacketLossField;
        
        private bool txPacketLossFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long roundTripLatency {
            get {
                return this.roundTripLatencyField;
            }
            set {
                this.roundTripLatencyField = value;
                this.RaisePropertyChanged("roundTripLatency");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool roundTripLatencySpecified {
            get {
                return this.roundTripLatencyFieldSpecified;
            }
            set {
                this.roundTripLatencyFieldSpecified = value;
                this.RaisePropertyChanged("roundTripLatencySpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long rxBandwidth {
            get {
                return this.rxBandwidthField;
            }
            set {
                this.rxBandwidthField = value;
                this.RaisePropertyChanged("rxBandwidth");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rxBandwidthSpecified {
            get {
                return this.rxBandwidthFieldSpecified;
            }
            set {
                this.rxBandwidthFieldSpecified = value;
                this.RaisePropertyChanged("rxBandwidthSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long rxBandwidthPeak {
            get {
                return this.rxBandwidthPeakField;
            }
            set {
                this.rxBandwidthPeakField = value;
                this.RaisePropertyChanged("rxBandwidthPeak");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rxBandwidthPeakSpecified {
            get {
                return this.rxBandwidthPeakFieldSpecified;
            }
            set {
                this.rxBandwidthPeakFieldSpecified = value;
                this.RaisePropertyChanged("rxBandwidthPeakSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public long rxPacketLoss {
            get {
                return this.rxPacketLossField;
            }
            set {
                this.rxPacketLossField = value;
                this.RaisePropertyChanged("rxPacketLoss");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rxPacketLossSpecified {
            get {
                return this.rxPacketLossFieldSpecified;
            }
            set {
                this.rxPacketLossFieldSpecified = value;
                this.RaisePropertyChanged("rxPacketLossSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public long txBandwidth {
            get {
                return this.txBandwidthField;
            }
            set {
                this.txBandwidthField = value;
                this.RaisePropertyChanged("txBandwidth");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool txBandwidthSpecified {
            get {
                return this.txBandwidthFieldSpecified;
            }
            set {
                this.txBandwidthFieldSpecified = value;
                this.RaisePropertyChanged("txBandwidthSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public long txBandwidthActiveLimit {
            get {
                return this.txBandwidthActiveLimitField;
            }
            set {
                this.txBandwidthActiveLimitField = value;
                this.RaisePropertyChanged("txBandwidthActiveLimit");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool txBandwidthActiveLimitSpecified {
            get {
                return this.txBandwidthActiveLimitFieldSpecified;
            }
            set {
                this.txBandwidthActiveLimitFieldSpecified = value;
                this.RaisePropertyChanged("txBandwidthActiveLimitSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public long txBandwidthLimit {
            get {
                return this.txBandwidthLimitField;
            }
            set {
                this.txBandwidthLimitField = value;
                this.RaisePropertyChanged("txBandwidthLimit");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool txBandwidthLimitSpecified {
            get {
                return this.txBandwidthLimitFieldSpecified;
            }
            set {
                this.txBandwidthLimitFieldSpecified = value;
                this.RaisePropertyChanged("txBandwidthLimitSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public long txPacketLoss {
            get {
                return this.txPacketLossField;
            }
            set {
                this.txPacketLossField = value;
                this.RaisePropertyChanged("txPacketLoss");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool txPacketLossSpecified {
            get {
                return this.txPacketLossFieldSpecified;
            }
            set {
                this.txPacketLossFieldSpecified = value;
                this.RaisePropertyChanged("txPacketLossSpecified");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class PcoipUSBStatistics : DynamicData {
        
        private long bytesReceivedField;
        
        private bool bytesReceivedFieldSpecified;
        
        private long bytesSentField;
        
        private bool bytesSentFieldSpecified;
        
        private long rxBandwidthField;
        
        private bool rxBandwidthFieldSpecified;
        
        private long txBandwidthField;
        
        private bool txBandwidthFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long bytesReceived {
            get {
                return this.bytesReceivedField;
            }
            set {
                this.bytesReceivedField = value;
                this.RaisePropertyChanged("bytesReceived");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesReceivedSpecified {
            get {
                return this.bytesReceivedFieldSpecified;
            }
            set {
                this.bytesReceivedFieldSpecified = value;
                this.RaisePropertyChanged("bytesReceivedSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long bytesSent {
            get {
                return this.bytesSentField;
            }
            set {
                this.bytesSentField = value;
                this.RaisePropertyChanged("bytesSent");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesSentSpecified {
            get {
                return this.bytesSentFieldSpecified;
            }
            set {
                this.bytesSentFieldSpecified = value;
                this.RaisePropertyChanged("bytesSentSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long rxBandwidth {
            get {
                return this.rxBandwidthField;
            }
            set {
                this.rxBandwidthField = value;
                this.RaisePropertyChanged("rxBandwidth");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rxBandwidthSpecified {
            get {
                return this.rxBandwidthFieldSpecified;
            }
            set {
                this.rxBandwidthFieldSpecified = value;
                this.RaisePropertyChanged("rxBandwidthSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public long txBandwidth {
            get {
                return this.txBandwidthField;
            }
            set {
                this.txBandwidthField = value;
                this.RaisePropertyChanged("txBandwidth");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool txBandwidthSpecified {
            get {
                return this.txBandwidthFieldSpecified;
            }
            set {
                this.txBandwidthFieldSpecified = value;
                this.RaisePropertyChanged("txBandwidthSpecified");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class PcoipAudioStatistics : DynamicData {
        
        private long bytesReceivedField;
        
        private bool bytesReceivedFieldSpecified;
        
        private long bytesSentField;
        
        private bool bytesSentFieldSpecified;
        
        private long rxBandwidthField;
        
        private bool rxBandwidthFieldSpecified;
        
        private long txBandwidthField;
        
        private bool txBandwidthFieldSpecified;
        
        private long txBandwidthLimitField;
        
        private bool txBandwidthLimitFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long bytesReceived {
            get {
                return this.bytesReceivedField;
            }
            set {
                this.bytesReceivedField = value;
                this.RaisePropertyChanged("bytesReceived");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesReceivedSpecified {
            get {
                return this.bytesReceivedFieldSpecified;
            }
            set {
                this.bytesReceivedFieldSpecified = value;
                this.RaisePropertyChanged("bytesReceivedSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long bytesSent {
            get {
                return this.bytesSentField;
            }
            set {
                this.bytesSentField = value;
                this.RaisePropertyChanged("bytesSent");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bytesSentSpecified {
            get {
                return this.bytesSentFieldSpecified;
            }
            set {
                this.bytesSentFieldSpecified = value;
                this.RaisePropertyChanged("bytesSentSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long rxBandwidth {
            get {
                return this.rxBandwidthField;
            }
            set {
                this.rxBandwidthField = value;
                this.RaisePropertyChanged("rxBandwidth");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rxBandwidthSpecified {
            get {
                return this.rxBandwidthFieldSpecified;
            }
            set {
                this.rxBandwidthFieldSpecified = value;
                this.RaisePropertyChanged("rxBandwidthSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public long txBandwidth {
            get {
                return this.txBandwidthField;
            }
            set {
                this.txBandwidthField = value;
                this.RaisePropertyChanged("txBandwidth");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool txBandwidthSpecified {
            get {
                return this.txBandwidthFieldSpecified;
            }
            set {
                this.txBandwidthFieldSpecified = value;
                this.RaisePropertyChanged("txBandwidthSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public long txBandwidthLimit {
            get {
                return this.txBandwidthLimitField;
            }
            set {
                this.txBandwidthLimitField = value;
                this.RaisePropertyChanged("txBandwidthLimit");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool txBandwidthLimitSpecified {
            get {
                return this.txBandwidthLimitFieldSpecified;
            }
            set {
                this.txBandwidthLimitFieldSpecified = value;
                this.RaisePropertyChanged("txBandwidthLimitSpecified");
            }
        }
    }
}
