/*
 * ConfigurationUpdate is a serializable response that carries configuration element updates and
 * model instance changes on top of the version descriptor fields it inherits. Compress packs the
 * element collection into CompressedData, sets the flag and clears the live collection. Decompress
 * rebuilds the collection only when the flag is set and a payload exists. The protected-data
 * methods forward the renderer to the collection only while it is present, so after Compress they
 * do nothing until Decompress runs. GenerateEmptyResponse answers a request with no changes while
 * echoing the request's version fields.
 */
using System.Runtime.Serialization;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Security;

namespace CalnoRix.Configuration {
    [DataContract]
    public class ConfigurationUpdate : VersionDescriptorResponse, IProtectedDataHolder, IEmptyResponse<ConfigurationUpdate>, ICompressesData {

        #region -- Ctor -- 
        public ConfigurationUpdate() {
        }
        #endregion

        #region -- API --

        private ElementsUpdateCollection fCfgElementUpdates;
        private int fCountElementUpdates;
        private bool fIsDataCompressed;
        private CompressedData fCompressedData;
        private InstanceChanges fModelUpdates;

        /// <summary>
        /// Gets or sets CfgElementUpdates.
        /// </summary>
        [DataMember]
        public ElementsUpdateCollection ElementUpdates
        {
            get { return fCfgElementUpdates;}
            set { fCfgElementUpdates = value;}
        }

        /// <summary>
        /// Not marked as a data member, so it is not serialized. It is stored on its own, and
        /// nothing here sets it from the collection's Count.
        /// </summary>
        public int ElementUpdatesCount
        {
            get { return fCountElementUpdates; }
            set { fCountElementUpdates = value; }
        }
            /// <summary>
        /// Gets or sets DataIsCompressed.
        /// </summary>
        [DataMember]
        public bool IsDataCompressed
        {
            get { return fIsDataCompressed;}
            set { fIsDataCompressed = value;}
        }
        #endregion

        #region -- Implementation of IProtectedDataHolder --

        public void PrepareForSubmission(IDataRenderProvider renderer) {
            if (ElementUpdates != null) {
                ElementUpdates.PrepareForSubmission(renderer);
            }
        }

        public void ParseProtectedData(IDataRenderProvider renderer) {
            if (ElementUpdates != null) {
                ElementUpdates.ParseProtectedData(renderer);
            }
        }
        #endregion

        #region -- ICompressesData Implementation --

        public void Compress() {
            IsDataCompressed = true;
            CompressedData = new CompressedData();
            // The collection is written before the next line clears it, because the payload is
            // built from the live reference.
            CompressedData.WriteObject(fCfgElementUpdates);
            // Clearing it means the updates travel only once, inside the compressed payload.
            ElementUpdates = null;
        }

        public void Decompress() {
            if (IsDataCompressed) {
                if (CompressedData != null) {
                    ElementUpdates = CompressedData.ReadOject<ElementsUpdateCollection>();
                }
            }
            // The payload is dropped even when the flag is false, so a decompressed update never
            // holds both forms.
            CompressedData = null;
        }

        [DataMember]
        public CompressedData CompressedData {
            get { return fCompressedData; }
            set { fCompressedData = value; }
        }

        #endregion

        [DataMember]
        public InstanceChanges Updates {
            get { return fModelUpdates; }
            set { fModelUpdates = value; }
        }


        /// <summary>
        /// With three updates this returns "3". With a null collection and 120 bytes of payload it
        /// returns "Compressed data size 120". Any other case returns "None".
        /// </summary>
        public string GetUpdateCountString()
        {
            if (ElementUpdates != null)
            {
                return ElementUpdates.Count.ToString();
            }
            else if(CompressedData != null) 
            {
                if (CompressedData.Data != null)
                {
                    return string.Format("Compressed data size {0}", CompressedData.Data.Length);
                }
            }
            return  "None";
        }

        #region -- IEmptyResponse<ConfigurationUpdate> --

        public ConfigurationUpdate GenerateEmptyResponse(ConfigurationRequest request) {
            // Models is set to an empty array rather than null, so Updates is present but lists no
            // model changes.
            return new ConfigurationUpdate() {
                Updates = new InstanceChanges() { Models = new ModelChanges[0] },
                InstanceName = request.InstanceName,
            ProductKey = request.ProductKey,
            Revision = request.Revision,
            HasDoubleCheck = request.HasDoubleCheck,
            Status = request.Status,
            StoreId = request.StoreId, 
            StructureVersion = request.StructureVersion,
            VersionTimestamp = request.VersionTimestamp 
            };
        }
        #endregion 
    }
}
