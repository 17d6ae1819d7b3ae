/*
 * Wraps one server version summary for display in the version history list, exposing its fields
 * read-only. CentroType keeps only the MIME type's part before the first '/', Modified is
 * converted to local time, and Tags joins the user tags with commas.
 */
using System;
using Caliburn.Micro;
using SpinFire.IO.Centro.Models.Catalog;

namespace SpinFire.Library.ViewModels.Centro
{
    public class VersionItemViewModel : PropertyChangedBase
    {
        private readonly DataDocVersionSummaryModel _versionSummaryModel;

        public int Version => _versionSummaryModel.Version;
        public string UserName => _versionSummaryModel.Username;
        /// <summary>
        /// For "application/pdf" this yields "application"; a null MimeType gives null.
        /// </summary>
        public string CentroType => _versionSummaryModel.CentroType.MimeType?.Split(new[] { '/' })[0];
        public string ResourceId => _versionSummaryModel.ResourceId;
        public DateTime Modified => _versionSummaryModel.Modified.ToLocalTime();
        public string Comment => _versionSummaryModel.VersionComment;
        public string Tags => string.Join(", ", _versionSummaryModel.UserTags.ToArray());

        public VersionItemViewModel(DataDocVersionSummaryModel versionSummaryModel)
        {
            _versionSummaryModel = versionSummaryModel;
        }
    }
}
