/*
 * Turns an assembly item's visibility into a bracketed status label or a nullable bool, depending
 * on the binding's target type. Convert first reads a visibility flag from the first binding
 * value. When that flag is false or unreadable, Convert checks the item's descendants to decide
 * whether everything is in fact shown. The descendants are filtered either by a selection outline
 * passed as an optional third value or by the "PartSelection" parameter. ConvertBack is not
 * supported.
 */
using SpinFire.Graphics.Extensions;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Viewer.ViewModels.Markups;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace SpinFire.Viewer.Converters
{
    public class AssemblyItemVisibilityToStatusStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Null means the first value could not be read as a bool; it stays null only if the
            // descendant check below does not run or finds a hidden item.
            bool? isVisible = null;
            bool ocrValue;
            // Parsing the ToString result accepts a boxed bool or the strings "True"/"False" in
            // any case; a null or other value leaves isVisible null.
            if (bool.TryParse(values[0]?.ToString(), out ocrValue))
            {
                isVisible = ocrValue;
            }
            if (!isVisible.HasValue || !isVisible.Value)
            {
                if (values[1] is AssemblyItemModel current && current.AssemblyBranchItemModel != null)
                {
                    List<AssemblyItemModel> allAssemblyItems = new List<AssemblyItemModel>();
                    bool isOutlineApplied = false;
                    if (values.Length > 2)
                    {
                        var outlinevalue = values[2];
                        if (outlinevalue is SelectionBox3DViewModel outline)
                        {
                            // An outline takes precedence: only items it accepts are checked, and
                            // the PartSelection branch below is skipped.
                            allAssemblyItems = current.AssemblyBranchItemModel.GetAllAssemblyItems().Where(a => outline.IsAssemblyItemValid(a)).ToList();
                            isOutlineApplied = true;
                        }
                    }
                    if (!isOutlineApplied && parameter != null && parameter.ToString().Equals("PartSelection", StringComparison.OrdinalIgnoreCase))
                    {
                        // Collects Assembly-type items under each direct child of the branch.
                        allAssemblyItems = current.AssemblyBranchItemModel.Children.SelectMany(a => a.GetAllAssemblyItemsByType(AssemblyItemModel.AssemblyItemType.Assembly)).ToList();
                    }
                    // An empty list has no hidden item and so counts as visible; with no outline
                    // and no PartSelection parameter, any item with a branch model becomes visible
                    // here.
                    if (allAssemblyItems.FirstOrDefault(a => a.IsVisible == false) == null)
                    {
                        isVisible = true;
                    }
                }
            }
            // Example: the first value is "False" and every outline-valid item is visible, giving
            // true, so a string target gets an empty string; a missing resource key leaves just
            // "()".
            if (targetType == typeof(string))
            {
                if (!isVisible.HasValue)
                {
                    return $"({Application.Current.TryFindResource("DescendantsHidden")})";
                }
                else if (!isVisible.Value)
                {
                    return $"({Application.Current.TryFindResource("Hidden")})";
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                // Non-string targets get the nullable bool boxed, which is null when visibility
                // stays undetermined.
                return isVisible;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
