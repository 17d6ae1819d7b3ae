/*
 * Holds the list of standard view items and keeps each item's IsUsedByLayout flag in step with the
 * saved layouts. UpdateIsUsedByLayout loads the layouts from the default location and falls back
 * to the built-in ones if loading fails. It then marks an item as used when any layout view names
 * its Key as the first-angle or third-angle view. Clone copies each item's name, direction, camera
 * and read-only flag into new items, then recomputes the usage flags.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.IO.Models.StandardViews.Layouts;
using SpinFire.IO.Utilities;

namespace SpinFire.IO.Models.StandardViews
{
    public class StandardViewsModel
    {
        #region Variables

        private readonly List<StandardViewItemModel> _standardViewItemModels;

        #endregion Variables

        #region Properties

        public List<StandardViewItemModel> StandardViewItemModels
        {
            get { return _standardViewItemModels; }
        }

        #endregion Properties

        #region Methods

        public StandardViewItemModel TryGetViewByName(string viewName)
        {
            // A null or empty name returns null without searching. Otherwise the result is the
            // first item whose Name matches exactly, or null.
            return !string.IsNullOrEmpty(viewName) ? StandardViewItemModels.Find(a => a.Name == viewName) : null;
        }

        public StandardViewsModel Clone()
        {
            return new StandardViewsModel(this);
        }

        public void UpdateIsUsedByLayout()
        {
            string fileName = null;
            // errorData is discarded: any load failure just falls back to the built-in layouts.
            if (!LayoutsModel.Load(this, ref fileName, out var layoutsModel, out var errorData))
                layoutsModel = LayoutsModel.LoadDefault(this);

            // Cross-section keys are not checked, so a view named only as a cross-section is
            // marked as unused.
            foreach (var standardViewItemModel in StandardViewItemModels)
                standardViewItemModel.IsUsedByLayout = layoutsModel.LayoutModels.Any(b => b.LayoutData.Views.Any(a =>
                    (a.FirstAngleProjectionViewKey == standardViewItemModel.Key) || (a.ThirdAngleProjectionViewKey == standardViewItemModel.Key)));
        }

        #endregion Methods

        #region Constructors

        private StandardViewsModel(StandardViewsModel compareModel)
            : this()
        {
            // Add all standard view items in the compare model, to the new model
            foreach (var standardViewItemModel in compareModel.StandardViewItemModels)
            {
                // CameraModel is copied by reference, so the clone and its source share camera
                // objects, and a camera change made through one shows in the other.
                StandardViewItemModels.Add(new StandardViewItemModel
                {
                    CameraDirection = standardViewItemModel.CameraDirection,
                    CameraModel = standardViewItemModel.CameraModel,
                    Name = standardViewItemModel.Name,
                    IsReadOnly = standardViewItemModel.IsReadOnly
                });
            }

            // Runs after every item is added, because it sets the flag only on items already in
            // the list.
            UpdateIsUsedByLayout();
        }

        public StandardViewsModel()
        {
            _standardViewItemModels = new List<StandardViewItemModel>();
        }

        #endregion Constructors
    }
}
