/*
 * Holds the sharing metadata of an Sba (author, tags, credits, email exposure flag, contact email,
 * notes and download count) as readonly fields set once by the constructor and returned unchanged
 * by the properties. Tags stays a single string that nothing here splits. ContactEmail is returned
 * even when AllowExposeEmail is false.
 */
using ZalriVio.Common.Enums;

namespace ZalriVio.ConfigurationModels.Models.Sba
{
    public class SbaSharingDescriptorModel
    {
        private readonly string _author;
        private readonly string _tags;
        private readonly string _credits;
        private readonly bool _allowExposeEmail;
        private readonly string _contactEmail;
        private readonly string _notes;
        private readonly int _downloadCount;

        public SbaSharingDescriptorModel(string author, string tags, string credits, bool allowExposeEmail, string contactEmail, string notes, int downloadCount)
        {
            _author = author;
            _tags = tags;
            _credits = credits;
            _allowExposeEmail = allowExposeEmail;
            _contactEmail = contactEmail;
            _notes = notes;
            _downloadCount = downloadCount;
        }

        public string Author => _author;

        public string Tags => _tags;

        public string Credits => _credits;

        public bool AllowExposeEmail => _allowExposeEmail;

        public string ContactEmail => _contactEmail;

        public string Notes => _notes;

        public int DownloadCount => _downloadCount;
    }
}
