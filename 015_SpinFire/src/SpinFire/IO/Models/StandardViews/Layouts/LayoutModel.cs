/*
 * Pairs one layout's stored data with a view item model for each of its view entries. Each view
 * entry is resolved against a StandardViewsModel when the layout is built. The item list is built
 * once from layoutData.Views in the same order, so the comparison below can match layouts position
 * by position. The single-argument constructor starts from a new, empty LayoutData.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.IO.Data.StandardViews.Layouts;

namespace SpinFire.IO.Models.StandardViews.Layouts
{
    public class LayoutModel
    {
        private readonly LayoutData _layoutData;
        private readonly List<LayoutViewItemModel> _layoutViewItemModels;

        public LayoutData LayoutData
        {
            get { return _layoutData; }
        }

        public List<LayoutViewItemModel> LayoutViewItemModels
        {
            get { return _layoutViewItemModels; }
        }

        /// <summary>
        /// Returns false when either side is null or the counts differ. Otherwise every pair at the
        /// same index must match, so the same views in a different order count as different.
        /// </summary>
        public static bool AreEqual(LayoutModel firstModel, LayoutModel secondModel)
        {
            if (firstModel == null || secondModel == null ||
                firstModel.LayoutViewItemModels.Count != secondModel.LayoutViewItemModels.Count)
                return false;

            for (var i = 0; i < firstModel.LayoutViewItemModels.Count; i++)
            {
                if (!LayoutViewItemModel.AreEqual(firstModel.LayoutViewItemModels[i],
                    secondModel.LayoutViewItemModels[i]))
                    return false;
            }

            return true;
        }

        public LayoutModel(StandardViewsModel standardViewsModel, LayoutData layoutData)
        {
            _layoutData = layoutData;
            _layoutViewItemModels =
                layoutData.Views.Select(a => new LayoutViewItemModel(standardViewsModel, a)).ToList();
        }

        public LayoutModel(StandardViewsModel standardViewsModel) : this(standardViewsModel, new LayoutData())
        {
        }
    }
}
