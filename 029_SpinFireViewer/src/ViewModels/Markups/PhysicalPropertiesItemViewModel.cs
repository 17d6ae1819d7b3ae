/*
 * View-model for a physical-properties markup item. It exposes the model's PhysicalProperty for
 * binding and overrides the hide/show menu label. A property change flows into the model, then to
 * its views, then out as change notifications.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;

using System.Linq.Expressions;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class PhysicalPropertiesItemViewModel : LengthDimensionItemViewModel
    {
        /// <summary>
        /// Reads and writes through DimensionModel cast to PhysicalPropertiesModel. The cast throws
        /// if DimensionModel holds any other model type.
        /// </summary>
        public PhysicalProperty PhysicalProperty
        {
            get => ((PhysicalPropertiesModel)DimensionModel).PhysicalProperty;
            set
            {
                var physicalPropertiesModel = (PhysicalPropertiesModel)DimensionModel;
                // Assigning the current value again is a no-op: no view refresh and no
                // notifications.
                if (physicalPropertiesModel.PhysicalProperty != value)
                {
                    physicalPropertiesModel.PhysicalProperty = value;
                    // The model's views are refreshed before the property and name notifications
                    // are raised.
                    DimensionModel.UpdateViews();
                    NotifyOfPropertyChange(() => PhysicalProperty);
                    NotifyOfNameChange();
                }
            }
        }

        /// <summary>
        /// Label text comes from the Property resource, with the hide prefix unless IsChecked is
        /// false.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("Property"));

        public PhysicalPropertiesItemViewModel(IEventAggregator events, IWindowManager windowManager, PhysicalPropertiesModel physicalPropertiesModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, physicalPropertiesModel, markupGroupItemViewModel)
        {

        }
    }
}
