/*
 * Tree view model for a sum-of-connected-edges length markup. It changes only the hide/show menu
 * header, which names the item with the Length resource instead of the default text.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class SumOfConnectedEdgesItemViewModel : LengthDimensionItemViewModel
    {
        public override string HideShowMenuItemHeader
        {
            get
            {
                // IsChecked is nullable. Both true and null give the Hide prefix; only false gives
                // Show.
                var prefix = IsChecked != false ? HidePrefix : ShowPrefix;
                return string.Format(Application.Current.TryFindResource(@"HideShowItemString").ToString(), prefix, Application.Current.TryFindResource(@"Length"));
            }
        }

        public SumOfConnectedEdgesItemViewModel(IEventAggregator events, IWindowManager windowManager, SumOfConnectedEdgesModel sumOfConnectedEdgesModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, sumOfConnectedEdgesModel, markupGroupItemViewModel)
        {
            // empty
        }
    }
}
