/*
 * Describes an Sba as an immutable record: identity Guids, Sqn, text metadata, three timestamps,
 * status, checksum and flags, plus references to an icon, a sharing descriptor and an execution
 * descriptor. The constructor assigns each argument to a readonly field and the properties return
 * them unchanged, with no validation or defaulting. Because nothing can be set later, the nested
 * SbaSharingDescriptorModel and SbaExecutionDescriptorModel, with its argument list, must be built
 * first and passed in. The nested objects are held as the same instances the caller passed.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using System;

namespace ZalriVio.ConfigurationModels.Models.Sba
{
    public class SbaDescriptorModel
    {
        private readonly Guid _id;
        private readonly Guid _rootId;
        /// <summary>
        /// StoreId is the only identifier here that can hold null; Id and RootId are non-nullable
        /// Guids.
        /// </summary>
        private readonly Guid? _storeId;
        private readonly long _sqn;
        private readonly string _name;
        private readonly string _description;
        private readonly string _category;
        private readonly string _version;
        private readonly DateTime _dateCreated;
        private readonly DateTime _dateModified;
        private readonly DateTime _datePublished;
        private readonly string _lastEditorName;
        private readonly string _creatorName;
        private readonly SBAStatus _status;
        private readonly string _checkSum;
        private readonly bool _denyCommunityShare;
        private readonly IconDescriptorModel _icon;
        // Share fields
        private readonly SbaSharingDescriptorModel _shareDescriptor;
        private readonly SbaExecutionDescriptorModel _executionDescriptor;
        private readonly bool _isVersionAudited;

        /// <summary>
        /// Twenty positional parameters, including runs of strings and three adjacent DateTimes,
        /// mean a swapped pair such as dateCreated and dateModified compiles without error; each
        /// DateTime keeps whatever Kind the caller gave it.
        /// </summary>
        public SbaDescriptorModel(Guid id, Guid rootId, Guid? storeId, long sqn, string name, string description,
            string category, string version, DateTime dateCreated, DateTime dateModified, DateTime datePublished,
            string lastEditorName, string creatorName, SBAStatus status,  string checkSum, bool denyCommunityShare,
            IconDescriptorModel icon, SbaSharingDescriptorModel shareDescriptor, SbaExecutionDescriptorModel executionDescriptor, bool isVersionAudited)
        {
            _id = id;
            _rootId = rootId;
            _storeId = storeId;
            _sqn = sqn;            
            _name = name;
            _description = description;
            _category = category;
            _version = version;
            _dateCreated = dateCreated;
            _dateModified = dateModified;
            _datePublished = datePublished;
            _lastEditorName = lastEditorName;
            _creatorName = creatorName;
            _status = status;
            // CheckSum is stored as text only; this class never computes it or compares it with
            // any script data.
            _checkSum = checkSum;
            _denyCommunityShare = denyCommunityShare;
            _icon = icon;
            _shareDescriptor = shareDescriptor;
            _executionDescriptor = executionDescriptor;
            _isVersionAudited = isVersionAudited;
        }

        public Guid Id => _id;

        public Guid RootId => _rootId;

        public Guid? StoreId => _storeId;

        public long Sqn => _sqn;

        public string Name => _name;

        public string Description => _description;

        public string Category => _category;

        public string Version => _version;

        public DateTime DateCreated => _dateCreated;

        public DateTime DateModified => _dateModified;

        public DateTime DatePublished => _datePublished;

        public string LastEditorName => _lastEditorName;

        public string CreatorName => _creatorName;

        public SBAStatus Status => _status;

        public string CheckSum => _checkSum;

        public bool DenyCommunityShare => _denyCommunityShare;

        public IconDescriptorModel Icon => _icon;


        public SbaSharingDescriptorModel ShareDescriptor => _shareDescriptor;

        public SbaExecutionDescriptorModel ExecutionDescriptor => _executionDescriptor;

        public bool IsVersionAudited => _isVersionAudited;
    }
}
