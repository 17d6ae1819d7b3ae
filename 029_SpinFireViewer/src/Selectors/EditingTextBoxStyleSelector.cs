/*
 * Chooses the style for the inline rename text box by item kind. Assembly items, drawing views and
 * sheets, and coordinate systems each get their own style. The global coordinates item is kept out
 * of the coordinate system style.
 */
using SpinFire.Viewer.ViewModels;
using SpinFire.Viewer.ViewModels.Assembly;
using SpinFire.Viewer.ViewModels.Drawing;
using SpinFire.Viewer.ViewModels.Markups;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Selectors;

public class EditingTextBoxStyleSelector : StyleSelector
{
    public Style AssemblyItemEditingTextBoxStyle { get; set; }
    public Style DrawingItemEditingTextBoxStyle { get; set; }
    public Style CoordinateSystemTextBoxStyle { get; set; }

    public override Style SelectStyle(object item, DependencyObject container)
    {
        // The checks run in order, so an item matching several types takes the first matching
        // style.
        if (item is AssemblyItemViewModel)
            return AssemblyItemEditingTextBoxStyle;
        else if (item is SpinFire.Viewer.ViewModels.Drawing.ViewItemViewModel || item is SheetItemViewModel)
            return DrawingItemEditingTextBoxStyle;
        else if (item is CoordinateSystemItemViewModel && item is not GlobalCoordinatesItemViewModel)
            return CoordinateSystemTextBoxStyle;

        // Returning null means the selector supplies no style for the text box.
        return null;
    }
}
