/*
 * A Grid that holds TemplateItem elements and supports click and rubber-band selection of them.
 * The current selection is computed on each read by walking the visual children, while
 * UpdateSelectedProperties copies a snapshot into the registered properties for bindings. A mouse
 * press on the grid itself or on a Canvas records the start point and selects the item under it,
 * and moving with the left button held hands that point to a RubberbandAdorner.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.Controls.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace SpinFire.Controls.TemplateItem
{
    public class TemplateGrid : Grid
    {
        private Point? _start;

        /// <summary>
        /// Both getters query the visual tree afresh on every read rather than reading the
        /// registered properties.
        /// </summary>
        public bool HasSelected => this.SelectedItems.Any();

        public IEnumerable<TemplateItem> SelectedItems => this.FindVisualChildren<TemplateItem>().Where(it => it.IsSelected);

        /// <summary>
        /// These registered properties share names with the getters above but are written only by
        /// UpdateSelectedProperties, so bindings see a snapshot that can lag the live selection.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IEnumerable<TemplateItem>), typeof(TemplateGrid));
        public static readonly DependencyProperty HasSelectedProperty =
            DependencyProperty.Register("HasSelected", typeof(bool), typeof(TemplateGrid));

        /// <summary>
        /// Copies the current selection into the registered properties, which bindings read; an
        /// item calls it when its selection changes or it leaves the grid while selected.
        /// </summary>
        internal void UpdateSelectedProperties()
        {
            var selectedItems = this.SelectedItems.ToList();
            SetValue(SelectedItemsProperty, selectedItems);
            SetValue(HasSelectedProperty, selectedItems.Count > 0);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Avoid problem contain TemplateItem.
            if (object.Equals(e.Source, this) || e.Source is Canvas)
            {
                // The press point starts the rubber band and also acts as a click: each item is
                // selected exactly when its bounds, mapped into grid coordinates, contain that
                // point, so all others are deselected.
                this._start = e.GetPosition(this);
                foreach (var item in this.FindVisualChildren<TemplateItem>())
                {
                    var itemBounds = VisualTreeHelper.GetDescendantBounds(item);
                    item.IsSelected = item.TransformToAncestor(this).TransformBounds(itemBounds)
                        .Contains(new Rect(this._start.Value, new Size(0, 0)));
                }
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                // Releasing the left button ends the rubber band, so a later move does nothing
                // until a new press on the grid.
                this._start = null;
            }
            if (this._start.HasValue)
            {
                var layer = AdornerLayer.GetAdornerLayer(this);
                // The adorner is drawn on the grid's adorner layer; with no layer above the grid
                // nothing is added.
                layer?.Add(new RubberbandAdorner(this,
                    this._start));
                e.Handled = true;
            }
        }

        public void DeselectAll()
        {
            foreach (var item in this.SelectedItems)
            {
                item.IsSelected = false;
            }
        }

        public void SelectAll()
        {
            foreach (var item in this.FindVisualChildren<TemplateItem>())
            {
                item.IsSelected = true;
            }
        }
    }
}
