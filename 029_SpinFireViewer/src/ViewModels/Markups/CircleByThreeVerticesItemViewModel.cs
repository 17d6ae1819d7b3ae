/*
 * View-model for a circle-by-three-vertices markup. It derives from ArcDimensionItemViewModel, and
 * its constructor receives the model under the parameter name diameter.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;

using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class CircleByThreeVerticesItemViewModel : ArcDimensionItemViewModel
    {
        /// <summary>
        /// Whenever IsChecked is not false the label uses the hide prefix. The item is named with
        /// the Diameter resource rather than one specific to this markup.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("Diameter"));

        public CircleByThreeVerticesItemViewModel(IEventAggregator events, IWindowManager windowManager, CircleByThreeVerticesModel diameter, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, diameter, markupGroupItemViewModel)
        {

        }
    }
}
