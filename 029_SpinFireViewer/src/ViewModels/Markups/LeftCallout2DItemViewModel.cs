/*
 * Browser item for a left callout markup, built on the shape-with-text base. It uses the
 * "LeftCallout" resource as its tree label and inside its hide/show header. The header takes the
 * show prefix when IsChecked is false and the hide prefix otherwise.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class LeftCallout2DItemViewModel : ShapeWithTextItemViewModel
    {
        public override string HideShowMenuItemHeader
        {
            get => string.Format(
                Application.Current.TryFindResource("HideShowItemString").ToString(),
                IsChecked is false ? BrowserMarkupsTreeViewItemViewModel.ShowPrefix : BrowserMarkupsTreeViewItemViewModel.HidePrefix,
                Application.Current.TryFindResource("LeftCallout"));
        }

        /// <summary>
        /// ToString needs the "LeftCallout" resource to exist.
        /// </summary>
        public override string TreeDisplayName => Application.Current.TryFindResource("LeftCallout").ToString();

        public LeftCallout2DItemViewModel(IEventAggregator events, IWindowManager windowManager, LeftCallout2DModel rectangle2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, rectangle2DModel, markupGroupItemViewModel)
        {
        }
    }
}
