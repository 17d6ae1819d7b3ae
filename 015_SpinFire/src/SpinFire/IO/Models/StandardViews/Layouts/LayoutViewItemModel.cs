/*
 * Binds one layout cell's stored view keys to live view item models and tracks edits to that
 * binding. The constructor looks up each of the three keys (first-angle, third-angle and
 * cross-section) in the StandardViewsModel's list. A key with no match leaves that property null.
 * Callers may then reassign the three views. HasPendingChanges compares them with the stored keys,
 * and ApplyPendingChanges writes their keys back into the LayoutViewData. That LayoutViewData is
 * the same object that sits in the parent layout's Views list, so a later save picks the change
 * up.
 */
using SpinFire.IO.Data.StandardViews.Layouts;

namespace SpinFire.IO.Models.StandardViews.Layouts
{
    public class LayoutViewItemModel
    {
        private readonly LayoutViewData _layoutViewData;
        private StandardViewItemModel _firstAngleProjectionView;
        private StandardViewItemModel _thirdAngleProjectionView;
        private StandardViewItemModel _crossSectionView;

        public LayoutViewData LayoutViewData
        {
            get { return _layoutViewData; }
        }

        public StandardViewItemModel FirstAngleProjectionView
        {
            get { return _firstAngleProjectionView; }
            set { _firstAngleProjectionView = value; }
        }

        public StandardViewItemModel ThirdAngleProjectionView
        {
            get { return _thirdAngleProjectionView; }
            set { _thirdAngleProjectionView = value; }
        }

        public StandardViewItemModel CrossSectionView
        {
            get { return _crossSectionView; }
            set { _crossSectionView = value; }
        }

        /// <summary>
        /// Unlike the list comparisons, two null item models compare as false here. Null views
        /// inside two item models, however, compare as equal through
        /// StandardViewItemModel.AreEqual.
        /// </summary>
        public static bool AreEqual(LayoutViewItemModel firstModel, LayoutViewItemModel secondModel)
        {
            if (firstModel == null || secondModel == null)
                return false;

            return StandardViewItemModel.AreEqual(firstModel.FirstAngleProjectionView, secondModel.FirstAngleProjectionView) &&
                   StandardViewItemModel.AreEqual(firstModel.ThirdAngleProjectionView, secondModel.ThirdAngleProjectionView) &&
                   StandardViewItemModel.AreEqual(firstModel.CrossSectionView, secondModel.CrossSectionView);
        }

        /// <summary>
        /// Returns true when the view does not match the stored key: a key with no view, a view
        /// whose Key differs, or a view where no key is stored. Example: view null with key null
        /// gives false, and a view keyed "Top" against the stored key "Front" gives true.
        /// </summary>
        private static bool CompareViewKeys(StandardViewItemModel standardViewItemModel, string viewKey)
        {
            if (viewKey != null)
            {
                if (standardViewItemModel == null)
                    return true;

                if (standardViewItemModel.Key != viewKey)
                    return true;
            }
            else
            {
                if (standardViewItemModel != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True as soon as any one of the three slots disagrees with its stored key. The checks
        /// short-circuit from left to right.
        /// </summary>
        public bool HasPendingChanges()
        {
            return CompareViewKeys(FirstAngleProjectionView, LayoutViewData.FirstAngleProjectionViewKey) ||
                   CompareViewKeys(ThirdAngleProjectionView, LayoutViewData.ThirdAngleProjectionViewKey) ||
                   CompareViewKeys(CrossSectionView, LayoutViewData.CrossSectionViewKey);
        }

        /// <summary>
        /// A cleared slot stores a null key, which the constructor later resolves back to no view.
        /// </summary>
        public void ApplyPendingChanges()
        {
            LayoutViewData.FirstAngleProjectionViewKey = FirstAngleProjectionView != null ? FirstAngleProjectionView.Key : null;
            LayoutViewData.ThirdAngleProjectionViewKey = ThirdAngleProjectionView != null ? ThirdAngleProjectionView.Key : null;
            LayoutViewData.CrossSectionViewKey = CrossSectionView != null ? CrossSectionView.Key : null;
        }

        public LayoutViewItemModel(StandardViewsModel standardViewsModel, LayoutViewData layoutViewData)
        {
            _layoutViewData = layoutViewData;

            // List.Find returns the first item whose Key matches, or null when none does.
            FirstAngleProjectionView = standardViewsModel.StandardViewItemModels.Find(a => a.Key == LayoutViewData.FirstAngleProjectionViewKey);
            ThirdAngleProjectionView = standardViewsModel.StandardViewItemModels.Find(a => a.Key == LayoutViewData.ThirdAngleProjectionViewKey);
            CrossSectionView = standardViewsModel.StandardViewItemModels.Find(a => a.Key == LayoutViewData.CrossSectionViewKey);
        }
    }
}
