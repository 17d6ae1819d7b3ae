/*
 * Browser item for a right callout markup, built on the shape-with-text base. It uses the
 * "RightCallout" resource as its tree label and inside its hide/show header. The header takes the
 * show prefix when IsChecked is false and the hide prefix otherwise.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class RightCallout2DItemViewModel : ShapeWithTextItemViewModel
    {
        public override string HideShowMenuItemHeader
        {
            get => string.Format(
                Application.Current.TryFindResource("HideShowItemString").ToString(),
                IsChecked is false ? BrowserMarkupsTreeViewItemViewModel.ShowPrefix : BrowserMarkupsTreeViewItemViewModel.HidePrefix,
                Application.Current.TryFindResource("RightCallout"));
        }

        /// <summary>
        /// ToString needs the "RightCallout" resource to exist.
        /// </summary>
        public override string TreeDisplayName => Application.Current.TryFindResource("RightCallout").ToString();

        public RightCallout2DItemViewModel(IEventAggregator events, IWindowManager windowManager, RightCallout2DModel rectangle2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, rectangle2DModel, markupGroupItemViewModel)
        {
        }
    }
}
