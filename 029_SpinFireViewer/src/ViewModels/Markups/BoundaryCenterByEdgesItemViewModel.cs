/*
 * View-model for a boundary-center-by-edges markup item. It builds on
 * LengthDimensionItemViewModel, overriding only the hide/show menu label.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;

using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class BoundaryCenterByEdgesItemViewModel : LengthDimensionItemViewModel
    {
        /// <summary>
        /// The label takes the hide prefix unless IsChecked is false, otherwise the show prefix,
        /// followed by the localized BoundaryCenterByEdges resource text.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("BoundaryCenterByEdges"));

        public BoundaryCenterByEdgesItemViewModel(IEventAggregator events, IWindowManager windowManager, BoundaryCenterByEdgesModel boundaryCenterByEdgesModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, boundaryCenterByEdgesModel, markupGroupItemViewModel)
        {

        }
    }
}
