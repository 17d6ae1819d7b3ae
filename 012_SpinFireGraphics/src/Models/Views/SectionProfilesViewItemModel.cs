/*
 * Section profiles view that keeps a list of the section profile models using it; on disposal it
 * asks each profile to drop this view and then empties the list.
 */
using System.Collections.Generic;
using SpinFire.Controls;
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Models.Views
{
    public class SectionProfilesViewItemModel : UserViewItemModel
    {
        private bool _disposed;

        public SectionProfilesUserViewData ViewData { get; set; }

        public override ViewType Type { get { return ViewType.SectionProfiles; } }

        public List<SectionProfileModel> SectionProfileModels { get; private set; }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Profiles are told first and the list is cleared after, so no references to them
                // remain, and the _disposed flag keeps a second Dispose from telling them again.
                SectionProfileModels.ForEach(x => x.RemoveUserView(this));
                SectionProfileModels.Clear();
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        public override void InitializeGeometry()
        {
            // Empty geometry is created only when HasGeometry is false; otherwise the current
            // geometry stays.
            if (!HasGeometry)
            {
                ViewData.Geometry = new SectionProfilesGeometryData();
            }
        }

        public SectionProfilesViewItemModel(UserViewFactory userViewFactory) : base(userViewFactory)
        {
            ViewData = (SectionProfilesUserViewData)userViewFactory.UserViewData;
            // The list starts empty and its setter is private, so profiles are added to this list
            // rather than a new one being assigned.
            SectionProfileModels = new List<SectionProfileModel>();
        }
    }
}
