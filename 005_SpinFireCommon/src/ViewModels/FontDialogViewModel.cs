/*
 * Backs a font-picker dialog. The constructor seeds the family, typeface, size, color and
 * decorations from a FontModel and records a hash of them, so HasPendingChanges can tell whether
 * the user has altered anything. Each selection setter refreshes its display string and raises
 * change notifications, and choosing a family also selects that family's first typeface. After the
 * view loads, key-up handlers on the text boxes search the paired list for an exact or prefix
 * match. The list selection handlers push the picked item back into the selected properties and
 * return focus to the text box.
 */
using System.Reflection;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;
using SpinFire.Common.Models;
using SpinFire.Common.Utilities;
using System;
using System.Globalization;
using System.Linq;
using System.Collections;
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.Core.Utilities;
using System.Windows.Markup;
using Caliburn.Micro;
using Point = System.Windows.Point;

namespace SpinFire.Common.ViewModels
{
    public class FontDialogViewModel : ValidatingScreen<FontDialogViewModel>
    {
        /// <summary>
        /// Shared by FindNewSize and OnViewLoaded, which compare against these values with
        /// FontSizeEpsilon rather than exact equality.
        /// </summary>
        public static double[] FontSizes
        {
            get
            {
                return FontModel.PredefinedFontSizes;
            }
        }

        /// <summary>
        /// Sorted by Source on every read, so the constructor's fallback and FindFontFamilies's
        /// first prefix match both follow alphabetical order of family source names.
        /// </summary>
        public static IEnumerable FontFamilies
        {
            get { return Fonts.SystemFontFamilies.OrderBy(a => a.Source); }
        }

        /// <summary>
        /// Looked up by element name in OnViewLoaded and stay null before then or when the view has
        /// no element of that name.
        /// </summary>
        private ListBox _listBoxFontFamilies;
        private TextBox _textBoxFontFamilies;
        private ListBox _listBoxFontSize;
        private TextBox _textBoxFontSize;
        private ListBox _listBoxFontTypeface;
        private TextBox _textBoxFontTypeface;

        private bool isStrikethrough;
        private bool isUnderline;

        private FamilyTypeface selectedFamilyTypeface;
        private FontFamily selectedFontFamily;
        private double selectedFontSize;

        /// <summary>
        /// Last exact or prefix match that HandleKey found while typing; HandleKey puts the list
        /// selection back to these when it decides to reset.
        /// </summary>
        private FontFamily lastFilteredFontFamily;
        private FamilyTypeface lastFilteredFamilyTypeface;
        private double lastFilteredSize;

        /// <summary>
        /// Tolerance for comparing font sizes held as doubles; 12.0005 and 12 count as the same
        /// size.
        /// </summary>
        public const float FontSizeEpsilon = 0.001f;

        private KeyValuePair<string, Color> selectedColor;

        /// <summary>
        /// These display strings do not notify on their own; every writer raises DisplayXxx
        /// notifications itself.
        /// </summary>
        private string displayFamilyTypeface;
        private string displayFontFamily;
        private string displaySize;

        private readonly List<KeyValuePair<string, Color>> fontColors;

        private SolidColorBrush sampleBackground;
        private bool raiseColor;
        private bool showEffects;
        
        /// <summary>
        /// Taken at the end of the constructor, after every selection field is set, so
        /// HasPendingChanges starts out false.
        /// </summary>
        private readonly int initialHash;

        /// <summary>
        /// Goes back to false when the user restores every original value, because the hash is
        /// recomputed from current state on each read.
        /// </summary>
        public bool HasPendingChanges => selectedFontFamily != null && initialHash != CalculateHash();

        public bool NoValidationErrors => !HasErrorsByGroup();

        public string DisplayFamilyTypeface
        {
            get{return displayFamilyTypeface;}
            set{displayFamilyTypeface = value;}
        }

        public string DisplayFontFamily
        {
            get{return displayFontFamily;}
            set{displayFontFamily = value;}
        }

        public string DisplaySize
        {
            get{return displaySize;}
            set{displaySize = value;}
        }

        public IEnumerable<FamilyTypeface> FamilyTypefaces
        {
            get
            {
                return selectedFontFamily.FamilyTypefaces;
            }
        }

        public List<KeyValuePair<string, Color>> FontColors
        {
            get
            {
                return fontColors;
            }
        }

        public bool IsStrikethrough
        {
            get
            {
                return isStrikethrough;
            }
            set
            {
                isStrikethrough = value;
                // TextDecorationsCollection is computed from both flags, and it feeds the hash, so
                // both dependents must be re-notified.
                NotifyOfPropertyChange(() => TextDecorationsCollection);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        public bool IsUnderLine
        {
            get
            {
                return isUnderline;
            }
            set
            {
                isUnderline = value;
                NotifyOfPropertyChange(() => TextDecorationsCollection);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        public SolidColorBrush SampleBackground
        {
            get { return sampleBackground; }
            private set { sampleBackground = value; }
        }

        public bool ShowColor
        {
            get { return raiseColor; }
            private set { raiseColor = value; }
        }

        public bool ShowEffects
        {
            get { return showEffects; }
            private set { showEffects = value; }
        }

        public KeyValuePair<string, Color> SelectedColor
        {
            get
            {
                return selectedColor;
            }
            set
            {
                selectedColor = value;
                NotifyOfPropertyChange(() => SelectedColor);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        public FamilyTypeface SelectedFamilyTypeface
        {
            get
            {
                return selectedFamilyTypeface;
            }
            set
            {
                // A null value leaves the stored typeface as it was and only blanks the display
                // text, so HasPendingChanges still reflects the earlier typeface.
                if (value != null)
                {
                    selectedFamilyTypeface = value;
                    // The display name is the value of the first entry in AdjustedFaceNames, which
                    // is keyed by language.
                    IEnumerator<KeyValuePair<XmlLanguage, string>> e = selectedFamilyTypeface.AdjustedFaceNames.GetEnumerator();
                    e.MoveNext();
                    DisplayFamilyTypeface = e.Current.Value;
                    NotifyOfPropertyChange(() => SelectedFamilyTypeface);
                }
                else
                {
                    DisplayFamilyTypeface = string.Empty;
                }

                NotifyOfPropertyChange(() => DisplayFamilyTypeface);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        public FontFamily SelectedFontFamily
        {
            get
            {
                return selectedFontFamily;
            }
            set
            {
                // Stored before the null test; a null family skips the typeface and display
                // updates and only notifies HasPendingChanges, which then reads false.
                selectedFontFamily = value;
                if (selectedFontFamily != null)
                {
                    DisplayFontFamily = selectedFontFamily.Source;
                    NotifyOfPropertyChange(() => DisplayFontFamily);
                    NotifyOfPropertyChange(() => SelectedFontFamily);
                    NotifyOfPropertyChange(() => FamilyTypefaces);

                    // Going through the SelectedFamilyTypeface setter updates its display text and
                    // notifications. In the else branch, FirstOrDefault on an empty collection
                    // leaves the typeface null without a notification.
                    if (FamilyTypefaces.Any())
                    {   
                        SelectedFamilyTypeface = FamilyTypefaces.ElementAt(0);
                    }
                    else
                    {
                        DisplayFamilyTypeface = String.Empty;
                        selectedFamilyTypeface = selectedFontFamily.FamilyTypefaces.FirstOrDefault();
                    }
                }
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }
        public double SelectedFontSize
        {
            get
            {
                return selectedFontSize;
            }
            set
            {
                selectedFontSize = value;
                // Formatted with the current culture, so 10.5 shows as "10,5" where the comma is
                // the decimal separator.
                DisplaySize = selectedFontSize.ToString(CultureInfo.CurrentCulture);
                NotifyOfPropertyChange(() => SelectedFontSize);
                NotifyOfPropertyChange(()=>DisplaySize);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        /// <summary>
        /// Yields one of four strings from the two flags: both, either one, or empty. CalculateHash
        /// hashes this string, so the decorations count as pending changes.
        /// </summary>
        public string TextDecorationsCollection
        {
            get
            {
                if (isStrikethrough && isUnderline)
                {
                    return string.Format("{0}, {1}", "Strikethrough", "Underline");
                }

                if (isStrikethrough)
                {
                    return "Strikethrough";
                }

                if (isUnderline)
                {
                    return "Underline";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// HandleKey calls this before ScrollIntoView, so the list scrolls up to reach the match.
        /// Nothing happens when no ScrollViewer is found inside the list.
        /// </summary>
        private static void ScrollListBoxToBottom(ListBox listBox)
        {
            ScrollViewer scrollViewer = VisualTreeHelperEx.FindDescendantByType<ScrollViewer>(listBox);
            scrollViewer?.ScrollToBottom();
        }

        /// <summary>
        /// Returns true with the family on an exact case-insensitive match, null with the first
        /// prefix match, and false with a null match. The loop keeps going after a prefix hit so a
        /// later exact name can still win. For example, with "Arial" and "Arial Black", "arial"
        /// returns true for Arial, while "aria" returns null for Arial and skips Arial Black.
        /// </summary>
        private static bool? FindFontFamilies(string text, out object match)
        {
            bool? result = false;
            match = null;
            foreach (FontFamily fontFamily in FontFamilies)
            {
                // Exact match
                if (fontFamily.Source.Equals(text, StringComparison.OrdinalIgnoreCase))
                {
                    match = fontFamily;
                    return true;
                }
                
                // The beginning of a possible font
                if (!result.HasValue || !fontFamily.Source.StartsWith(text,true, CultureInfo.CurrentCulture))
                {
                    continue;
                }

                match = fontFamily;
                result = null;
            }
            
            return result;
        }

        /// <summary>
        /// Uses the same tri-state contract as FindFontFamilies, but tests every adjusted face name
        /// of each typeface of the selected family. Once result turns null, later prefix hits are
        /// ignored and only an exact match can still replace the match.
        /// </summary>
        private bool? FindTypefaces(string text, out object match)
        {
            bool? result = false;
            match = null;
            foreach (FamilyTypeface typeface in FamilyTypefaces)
            {
                foreach (var faceName in typeface.AdjustedFaceNames.Values)
                {
                    // Exact match
                    if (text.Equals(faceName, StringComparison.OrdinalIgnoreCase))
                    {
                        match = typeface;
                        return true;
                    }

                    if (result.HasValue &&
                        faceName.StartsWith(text.ToString(CultureInfo.CurrentCulture), true, CultureInfo.CurrentCulture))
                    {
                        match = typeface;
                        result = null;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The match starts as -1. With current size 12, "1" parses to 1, has no exact entry, and
        /// prefix-matches the first predefined size whose text begins with "1", returning null.
        /// "14" returns true if 14 is predefined.
        /// </summary>
        private bool? FindNewSize(string text, out object match)
        {
            bool? result = false;
            match = -1d;
            // Unparsable text, or text equal to the current size (such as "12" while 12 is
            // selected), returns false, so HandleKey neither moves nor resets the list.
            if (!double.TryParse(text, out double x) || Math.Abs(x - SelectedFontSize) < FontSizeEpsilon)
            {
                return false;
            }

            foreach (var size in FontSizes)
            {
                // Exact match
                if (Math.Abs(size - x) < FontSizeEpsilon)
                {
                    match = size;
                    return true;
                }

                // The begining of a possible size
                if (!result.HasValue || !size.ToString(CultureInfo.CurrentCulture).StartsWith(
                    x.ToString(CultureInfo.CurrentCulture), true, CultureInfo.CurrentCulture))
                {
                    continue;
                }

                match = size;
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Folds the five selection values together with multiply-by-397 and XOR. It is compared
        /// only against initialHash to detect edits since construction.
        /// </summary>
        private int CalculateHash()
        {
            // ReSharper disable NonReadonlyFieldInGetHashCode
            int hashCode = 31;
            hashCode = (hashCode * 397) ^ selectedFamilyTypeface.GetHashCode();
            hashCode = (hashCode * 397) ^ selectedFontFamily.GetHashCode();
            hashCode = (hashCode * 397) ^ selectedFontSize.GetHashCode();
            hashCode = (hashCode * 397) ^ selectedColor.GetHashCode();
            hashCode = (hashCode * 397) ^ TextDecorationsCollection.GetHashCode();
            return hashCode;
            // ReSharper restore NonReadonlyFieldInGetHashCode
        }

        /// <summary>
        /// Finds the controls by element name and brings the current family and typeface into view.
        /// The size list is preselected only when the size is one of the predefined ones.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            var v = view as FrameworkElement;
            if (v == null)
            {
                return;
            }

            _listBoxFontFamilies = v.FindName("FontFamiliesListBox") as ListBox;
            _listBoxFontFamilies?.ScrollIntoView(selectedFontFamily);

            _textBoxFontFamilies = v.FindName("FontFamilyTextBox") as TextBox;

            _listBoxFontTypeface = v.FindName("FontFamilyTypefaceListBox") as ListBox;
            _listBoxFontTypeface?.ScrollIntoView(selectedFamilyTypeface);

            _textBoxFontTypeface = v.FindName("FontFamilyTypefaceTextBox") as TextBox;
            _textBoxFontSize = v.FindName("FontSizeTextBox") as TextBox;

            _listBoxFontSize = v.FindName("FontSizeListBox") as ListBox;
            // Array.Find returns the first predefined size within epsilon of the current size, or
            // 0 when none is. With 12 predefined, 12 is selected and shown; with 13, Find returns
            // 0 and the list is left alone.
            if (Math.Abs(Array.Find(FontSizes, ListContainsSize)) >
                FontSizeEpsilon && _listBoxFontSize != null)
            {
                _listBoxFontSize.SelectedItem = selectedFontSize;
                _listBoxFontSize.ScrollIntoView(selectedFontSize);
            }
            // Keyboard focus starts in the size text box.
            _textBoxFontSize?.Focus();
        }

        /// <summary>
        /// Each key-up entry point routes to HandleKey with the list paired to its text box.
        /// </summary>
        public void FamilyKeyUp(KeyEventArgs e)
        {
            HandleKey(e, _listBoxFontFamilies);
        }

        public void TypefaceKeyUp(KeyEventArgs e)
        {
            HandleKey(e, _listBoxFontTypeface);
        }

        public void SizeKeyUp(KeyEventArgs e)
        {
            HandleKey(e, _listBoxFontSize);
        }

        /// <summary>
        /// Acts only on events raised by a TextBox. Up and Down move the list selection, or, when
        /// nothing is selected, restore the last match. Any other key runs the text search that
        /// matches the list's item type.
        /// </summary>
        private void HandleKey(KeyEventArgs e, ListBox list)
        {
            if (!(e.OriginalSource is TextBox textBox) || list.Items == null)
            {
                return;
            }

            // The runtime type name of the first item picks which search and which last-match
            // field apply: "FontFamily", "Double" or "FamilyTypeface".
            var itemType = list.Items[0].GetType().Name;
            var reset = false;

            switch (e.Key)
            {
                case Key.Up:
                    if (list.SelectedItem != null)
                    {
                        if (list.SelectedIndex > 0)
                        {
                            list.SelectedIndex--;
                        }
                    }
                    else
                    {
                        reset = true;
                    }
                    break;
                case Key.Down:
                    if (list.SelectedItem != null)
                    {
                        if (list.Items.Count > list.SelectedIndex)
                        {
                            list.SelectedIndex++;
                        }
                    }
                    else
                    {
                        reset = true;
                    }
                    break;
                default:
                    object bestMatch = null;
                    bool? result = false;
                    switch (itemType)
                    {
                        case "FontFamily":
                            result = FindFontFamilies(textBox.Text, out bestMatch);
                            // The last-match fields change only on an exact or prefix hit, so
                            // typing text that matches nothing keeps the previous match for a
                            // later reset.
                            if (!result.HasValue || result.Value)
                            {
                                lastFilteredFontFamily = (FontFamily) bestMatch;
                            }
                            break;
                        case "Double":
                            result = FindNewSize(textBox.Text, out bestMatch);
                            if (!result.HasValue || result.Value) 
                            {
                                lastFilteredSize = (double)bestMatch;
                            }
                            break;
                        case "FamilyTypeface":
                            result = FindTypefaces(textBox.Text, out bestMatch);
                            if (!result.HasValue || result.Value)
                            {
                                lastFilteredFamilyTypeface = (FamilyTypeface) bestMatch;
                            }
                            break;
                    }

                    // An exact match goes through the reset below, so the list selects the matched
                    // item itself.
                    if (result.HasValue && result.Value)
                    {
                        // exact match, update control anyway
                        ScrollListBoxToBottom(list);
                        reset = true;
                    }else if (!result.HasValue)
                    {
                        // found close match
                        list.SelectedItem = null;
                        ScrollListBoxToBottom(list);
                        list.ScrollIntoView(bestMatch);
                    }
                    
                    break;
            }

            if (!reset)
            {
                return;
            }

            // Restores the selection from the field of the same item type. For sizes, the boxed
            // double is assigned, and the list looks it up among its items by value.
            switch (itemType)
            {
                case "FontFamily":
                    list.SelectedItem = lastFilteredFontFamily;
                    return;
                case "Double":
                    list.SelectedItem = lastFilteredSize;
                    return;
                case "FamilyTypeface":
                    list.SelectedItem = lastFilteredFamilyTypeface;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Takes the first selected item, assigns it through the property setter (a family change
        /// also reselects the typeface), keeps it in view, and returns focus to the text box so
        /// typing can continue.
        /// </summary>
        public void OnFontFamilyListBoxSelectionChanged(object sender)
        {
            var listBox = sender as ListBox;
            if (listBox != null)
            {
                if (listBox.SelectedItems.Count > 0)
                {
                    SelectedFontFamily = (FontFamily)listBox.SelectedItems[0];
                    _listBoxFontFamilies.ScrollIntoView(SelectedFontFamily);
                }
                
                _textBoxFontFamilies.Focus();
            }
        }

        /// <summary>
        /// Same flow as the family handler; the setter also refreshes DisplaySize.
        /// </summary>
        public void OnSizeListBoxSelectionChanged(object sender)
        {
            var listBox = sender as ListBox;
            if (listBox != null)
            {
                if (listBox.SelectedItems.Count > 0)
                {
                    SelectedFontSize = (double)listBox.SelectedItems[0];
                    _listBoxFontSize.ScrollIntoView(SelectedFontSize);
                }

                _textBoxFontSize.Focus();
            }
        }

        public void OnFontTypefaceListBoxSelectionChanged(object sender)
        {
            var listBox = sender as ListBox;
            if (listBox != null)
            {
                if (listBox.SelectedItems.Count > 0)
                {
                    SelectedFamilyTypeface = (FamilyTypeface)listBox.SelectedItems[0];
                    _listBoxFontTypeface.ScrollIntoView(SelectedFamilyTypeface);
                }
                
                _textBoxFontTypeface.Focus();
            }
        }

        /// <summary>
        /// Closes the screen with a true result, which marks the dialog as accepted.
        /// </summary>
        public void Ok()
        {
            TryClose(true);
        }

        public FontDialogViewModel(FontModel font, Color? color = null, Color? sampleBackground = null,
                                    bool showEffects = false, bool showColor = false)
        {
            ScreenViewModelUtilities.SetDisplayName(this, "Font");
            ShowEffects = showEffects;
            ShowColor = showColor;
            // With no explicit background, the sample uses the application's CommonControlBrush
            // resource.
            SampleBackground = sampleBackground.HasValue ? new SolidColorBrush(sampleBackground.Value) : 
                                                             (SolidColorBrush) Application.Current.FindResource("CommonControlBrush");
            // Collects the static Color properties of Colors. Aliases with equal values, such as
            // Aqua and Cyan, keep only the name that reflection returns first.
            PropertyInfo[] properties = typeof(Colors).GetProperties();
            fontColors = new List<KeyValuePair<string, Color>>();
            foreach (PropertyInfo property in properties)
            {
                if (property.GetValue(null, null) is Color && !FontColors.Any(a => a.Value == (Color)property.GetValue(null, null)))
                {
                    FontColors.Add(new KeyValuePair<string, Color>(property.Name, (Color)property.GetValue(null, null)));
                }
            }

            // Falls back to black when no color is given. A color that is not in the list yields
            // the default pair from Find.
            SelectedColor = color.HasValue ? 
                    FontColors.Find(a => a.Value == color) : 
                    FontColors.Find(a => a.Value == Colors.Black);

            // The last family whose source matches the font name exactly wins; with no match the
            // first system family is used.
            foreach (FontFamily family in FontFamilies)
            {
                // A case-sensitive ordinal comparison against the model's font name.
                if (family.Source.Equals(font.Name))
                {
                    selectedFontFamily = family;
                }
            }
            if (selectedFontFamily == null)
            {
                selectedFontFamily = FontFamilies.Cast<FontFamily>().First();
            }
            selectedFontSize = font.Size;
            isStrikethrough = font.IsStrikethrough;
            isUnderline = font.IsUnderline;
            // The typeface must match the model on style, weight and stretch together; otherwise
            // the family's first typeface is used below.
            selectedFamilyTypeface = selectedFontFamily.FamilyTypefaces.FirstOrDefault(a => a.Style == font.FontStyle
                                                                                         && a.Weight == font.FontWeight
                                                                                         && a.Stretch == font.FontStretch);

            DisplayFontFamily = selectedFontFamily.Source;
            if (selectedFamilyTypeface == null)
            {
                selectedFamilyTypeface = selectedFontFamily.FamilyTypefaces[0];
            }
            // Picks the display name by the same first-language-entry rule as the
            // SelectedFamilyTypeface setter.
            var dictionaryEnum = selectedFamilyTypeface.AdjustedFaceNames.GetEnumerator();
            dictionaryEnum.MoveNext();
            DisplayFamilyTypeface = dictionaryEnum.Current.Value;
            DisplaySize = selectedFontSize.ToString(CultureInfo.CurrentCulture);
            initialHash = CalculateHash();
        }

        private bool ListContainsSize(double size)
        {
            // Predicate used by Array.Find in OnViewLoaded to test whether a predefined size
            // equals the current size within FontSizeEpsilon.
            return Math.Abs(size - selectedFontSize) < FontSizeEpsilon;
        }
    }
}
