/*
 * Makes a ComboBox's drop-down Popup open directly below the box by switching it to custom
 * placement with its own callback, and restores the previous Placement and callback on detach. The
 * Popup is searched for in the ComboBox's visual tree. When it is not found and the control is not
 * yet loaded, the search is retried once from the Loaded event. If the Popup is still not found,
 * the behavior changes nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using Xceed.Wpf.Toolkit.Core.Utilities;

namespace SpinFire.Controls.Behaviors
{
    public class ComboBoxDropDownBottomPlacementBehavior : Behavior<ComboBox>
    {
        private PlacementMode _previousPlacementValue;
        private CustomPopupPlacementCallback _previousCustomPopupPlacementCallback;
        private Popup _dropDownPopup;

        private void FindPopup()
        {
            this._dropDownPopup = VisualTreeHelperEx.FindDescendantByType<Popup>(this.AssociatedObject);

            if (this._dropDownPopup == null && !this.AssociatedObject.IsLoaded)
            {
                // Removing before adding keeps a single Loaded subscription if FindPopup runs
                // again before the control loads.
                this.AssociatedObject.Loaded -= this.OnLoaded;
                this.AssociatedObject.Loaded += this.OnLoaded;
                return;
            }

            if (this._dropDownPopup != null)
            {
                // Saved before being overwritten so that OnDetaching can put them back.
                this._previousPlacementValue = this._dropDownPopup.Placement;
                this._previousCustomPopupPlacementCallback = this._dropDownPopup.CustomPopupPlacementCallback;
                this._dropDownPopup.SetCurrentValue(Popup.PlacementProperty, PlacementMode.Custom);
                this._dropDownPopup.CustomPopupPlacementCallback = this.HandleCustomPopupPlacementCallback;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Unsubscribes first, so this retry runs at most once per subscription.
            this.AssociatedObject.Loaded -= this.OnLoaded;

            if (this._dropDownPopup != null)
            {
                return;
            }

            this.FindPopup();
        }

        /// <summary>
        /// Returns a single candidate whose top-left is the offset moved down by the box height,
        /// which puts the popup flush under the box. For a box 24 high and offset (0, 0), the popup
        /// goes to (0, 24). popupSize is not used.
        /// </summary>
        private CustomPopupPlacement[] HandleCustomPopupPlacementCallback(Size popupSize, Size targetSize, Point offset)
        {
            return new[]
            {
                new CustomPopupPlacement(new Point(offset.X, offset.Y + targetSize.Height), PopupPrimaryAxis.Horizontal),
            };
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            if (this.AssociatedObject == null)
            {
                return;
            }

            this.FindPopup();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.Loaded -= this.OnLoaded;
            }

            if (this._dropDownPopup == null)
            {
                return;
            }

            this._dropDownPopup.SetCurrentValue(Popup.PlacementProperty, this._previousPlacementValue);
            this._dropDownPopup.SetCurrentValue(Popup.CustomPopupPlacementCallbackProperty, this._previousCustomPopupPlacementCallback);
            this._previousCustomPopupPlacementCallback = null;
        }
    }
}
