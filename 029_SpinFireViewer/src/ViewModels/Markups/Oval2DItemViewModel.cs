/*
 * Browser item for an oval markup, built on the shape-with-text base. It uses the "Oval" resource
 * as its tree label and inside its hide/show header. The header takes the show prefix when
 * IsChecked is false and the hide prefix otherwise.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class Oval2DItemViewModel : ShapeWithTextItemViewModel
    {
        public override string HideShowMenuItemHeader
        {
            get => string.Format(
                Application.Current.TryFindResource("HideShowItemString").ToString(),
                IsChecked is false ? BrowserMarkupsTreeViewItemViewModel.ShowPrefix : BrowserMarkupsTreeViewItemViewModel.HidePrefix,
                Application.Current.TryFindResource("Oval"));
        }

        /// <summary>
        /// ToString needs the "Oval" resource to exist.
        /// </summary>
        public override string TreeDisplayName => Application.Current.TryFindResource("Oval").ToString();

        public Oval2DItemViewModel(IEventAggregator events, IWindowManager windowManager, Oval2DModel oval2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, oval2DModel, markupGroupItemViewModel)
        {
        }
    }
}
