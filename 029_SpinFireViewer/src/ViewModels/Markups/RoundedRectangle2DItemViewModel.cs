/*
 * Browser item for a rounded rectangle markup, built on the shape-with-text base. It uses the
 * "RoundedRectangle" resource as its tree label and inside its hide/show header. The header takes
 * the show prefix when IsChecked is false and the hide prefix otherwise.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class RoundedRectangle2DItemViewModel : ShapeWithTextItemViewModel
    {
        public override string HideShowMenuItemHeader
        {
            get => string.Format(
                Application.Current.TryFindResource("HideShowItemString").ToString(),
                IsChecked is false ? BrowserMarkupsTreeViewItemViewModel.ShowPrefix : BrowserMarkupsTreeViewItemViewModel.HidePrefix,
                Application.Current.TryFindResource("RoundedRectangle"));
        }

        /// <summary>
        /// ToString needs the "RoundedRectangle" resource to exist.
        /// </summary>
        public override string TreeDisplayName => Application.Current.TryFindResource("RoundedRectangle").ToString();

        public RoundedRectangle2DItemViewModel(IEventAggregator events, IWindowManager windowManager, RoundedRectangle2DModel roundedRectangle2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, roundedRectangle2DModel, markupGroupItemViewModel)
        {
        }
    }
}
