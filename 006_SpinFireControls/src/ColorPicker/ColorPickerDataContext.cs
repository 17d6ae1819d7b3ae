/*
 * View model behind the color picker windows and menus: it holds the selected color and the color
 * groups, raises change notifications, and ends a pick. The constructor stores the starting color
 * and marks it forbidden. When default groups are requested, it also builds a standard palette
 * group and a recent-colors group seeded with that color. It routes each group's SelectionChanged
 * into SelectedColor, whose setter announces every property derived from it. Ok and Cancel record
 * the result, then close the hosting MetroWindow with a DialogResult or, inside a menu, raise a
 * synthetic mouse-up on the enclosing MenuItem.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Core.Utilities;

namespace SpinFire.Controls.ColorPicker
{
    public class ColorPickerDataContext : INotifyPropertyChanged
    {
        /// <summary>
        /// Palette used to fill the standard group; the constructor fills it with 48 opaque colors
        /// (alpha 255).
        /// </summary>
        readonly List<Color> _standardColorList;
        /// <summary>
        /// Resource names of the two default groups; SetRecentColors finds the recent group by the
        /// second one.
        /// </summary>
        const string StandardColorsGroupName = "StandardColors";
        const string RecentColorsGroupName = "RecentColors";
        /// <summary>
        /// Fixed at construction. When false, no groups are created, RecentColorsGroup stays null
        /// and OnAddToRecentColors does nothing.
        /// </summary>
        readonly bool _initializeDefaultGroups;
        Color _selectedColor;
        bool _doesMenuItemStayOpenOnClick;
        readonly List<ColorGroupItem> _colorGroups;
        /// <summary>
        /// Colors that count as unchanged for HasPendingChanges; ResetForbiddenColors sets it to
        /// just the current selection.
        /// </summary>
        List<Color> _forbiddenColors;
        ColorGroupItem _recentColorsGroup;
        bool _isDialogResultOK;
        bool _usingAlphaChannel;
        Window _moveAtLeftTopCornerWindow;

        public event PropertyChangedEventHandler PropertyChanged;

        public List<ColorGroupItem> ColorGroups
        {
            get { return _colorGroups; }
        }

        public List<Color> ForbiddenColors
        {
            get { return _forbiddenColors; }
            set { _forbiddenColors = value; }
        }

        public bool IsNotRecentColor
        {
            // True when no item of the recent group matches SelectedColor; an empty group yields
            // true, because All holds when there are no elements.
            get
            {
                return RecentColorsGroup.Colors.All(a => a.Color != SelectedColor);
            }
        }

        public Color SelectedColor
        {
            get
            {
                return _selectedColor;
            }
            set
            {
                // Equal values are ignored, so no notifications fire. Otherwise the dependent
                // properties are announced too, because their getters read this field.
                if (!_selectedColor.Equals(value))
                {
                    _selectedColor = value;
                    OnPropertyChanged(nameof(SelectedColor));
                    OnPropertyChanged(nameof(IsNotRecentColor));
                    OnPropertyChanged(nameof(HasPendingChanges));
                    OnPropertyChanged(nameof(IsCancel));
                }
            }
        }

        /// <summary>
        /// True once the selection differs from every forbidden color. Example: opened with red,
        /// ForbiddenColors is {red}, so this is false until another color is picked, and false
        /// again if red is chosen back.
        /// </summary>
        public virtual bool HasPendingChanges
        {
            get { return ForbiddenColors.Any(a => a.Equals(_selectedColor)) == false; }
        }

        /// <summary>
        /// Same value as HasPendingChanges; the SelectedColor setter raises this property's
        /// notification alongside it.
        /// </summary>
        public bool IsCancel
        {
            get { return HasPendingChanges; }
        }

        public ColorGroupItem RecentColorsGroup
        {
            get { return _recentColorsGroup; }
            set { _recentColorsGroup = value; }
        }

        public bool DoesMenuItemStayOpenOnClick
        {
            get
            {
                return _doesMenuItemStayOpenOnClick;
            }
            set
            {
                if (this._doesMenuItemStayOpenOnClick != value)
                {
                    this._doesMenuItemStayOpenOnClick = value;
                    OnPropertyChanged(nameof(DoesMenuItemStayOpenOnClick));
                }
            }
        }

        /// <summary>
        /// The getter always returns false, and only setting true has an effect: menu clicks then
        /// stay open and any earlier OK result is cleared. Setting false is ignored.
        /// </summary>
        public bool IsMenuItemOpen
        {
            get
            {
                return false;
            }
            set
            {
                if (value)
                {
                    DoesMenuItemStayOpenOnClick = true;
                    IsDialogResultOK = false;
                }
            }
        }

        /// <summary>
        /// Set only by Ok, Cancel and IsMenuItemOpen, and raises no change notification.
        /// </summary>
        public bool IsDialogResultOK
        {
            get
            {
                return _isDialogResultOK;
            }
            private set
            {
                _isDialogResultOK = value;
            }
        }

        public Window MoveAtLeftTopCornerWindow
        {
            get
            {
                return _moveAtLeftTopCornerWindow;
            }
            set
            {
                _moveAtLeftTopCornerWindow = value;
            }
        }

        /// <summary>
        /// The constructor sets this to true; changing it raises no notification.
        /// </summary>
        public bool UsingAlphaChannel
        {
            get
            {
                return _usingAlphaChannel;
            }
            set
            {
                _usingAlphaChannel = value;
            }
        }

        public ColorPickerDataContext(Color selectedColor, bool initializeDefaultGroups = true)
        {
            this._standardColorList = new List<Color>
            {
               Color.FromArgb(255, 255, 128, 128),
               Color.FromArgb(255, 255, 255, 128),
               Color.FromArgb(255, 128, 255, 128),
               Color.FromArgb(255, 0, 255, 128),
               Color.FromArgb(255, 128, 255, 255),
               Color.FromArgb(255, 0, 128, 255),
               Color.FromArgb(255, 255, 128, 192),
               Color.FromArgb(255, 255, 128, 255),
               Color.FromArgb(255, 255, 0, 0),
               Color.FromArgb(255, 255, 255, 0),
               Color.FromArgb(255, 128, 255, 0),
               Color.FromArgb(255, 0, 255, 64),
               Color.FromArgb(255, 0, 255, 255),
               Color.FromArgb(255, 0, 128, 192),
               Color.FromArgb(255, 128, 128, 192),
               Color.FromArgb(255, 255, 0, 255),
               Color.FromArgb(255, 128, 64, 64),
               Color.FromArgb(255, 255, 128, 64),
               Color.FromArgb(255, 0, 255, 0),
               Color.FromArgb(255, 0, 128, 128),
               Color.FromArgb(255, 0, 64, 128),
               Color.FromArgb(255, 128, 128, 255),
               Color.FromArgb(255, 128, 0, 64),
               Color.FromArgb(255, 255, 0, 128),
               Color.FromArgb(255, 128, 0, 0),
               Color.FromArgb(255, 255, 128, 0),
               Color.FromArgb(255, 0, 128, 0),
               Color.FromArgb(255, 0, 128, 64),
               Color.FromArgb(255, 0, 0, 255),
               Color.FromArgb(255, 0, 0, 160),
               Color.FromArgb(255, 128, 0, 128),
               Color.FromArgb(255, 128, 0, 255),
               Color.FromArgb(255, 64, 0, 0),
               Color.FromArgb(255, 128, 64, 0),
               Color.FromArgb(255, 0, 64, 0),
               Color.FromArgb(255, 0, 64, 64),
               Color.FromArgb(255, 0, 0, 128),
               Color.FromArgb(255, 0, 0, 64),
               Color.FromArgb(255, 64, 0, 64),
               Color.FromArgb(255, 64, 0, 128),
               Color.FromArgb(255, 0, 0, 0),
               Color.FromArgb(255, 128, 128, 0),
               Color.FromArgb(255, 128, 128, 64),
               Color.FromArgb(255, 128, 128, 128),
               Color.FromArgb(255, 64, 128, 128),
               Color.FromArgb(255, 192, 192, 192),
               Color.FromArgb(255, 64, 0, 64),
               Color.FromArgb(255, 255, 255, 255),
            };

            this._initializeDefaultGroups = initializeDefaultGroups;
            // The starting color must be stored before ResetForbiddenColors, which copies it into
            // the forbidden list.
            this._selectedColor = selectedColor;
            this.ResetForbiddenColors();

            this._colorGroups = new List<ColorGroupItem>();
            this.UsingAlphaChannel = true;

            if (this._initializeDefaultGroups)
            {
                var standardColors = new ObservableCollection<ColorItem>();
                foreach (Color color in this._standardColorList)
                {
                    standardColors.Add(new ColorItem(color));
                }
                this.ColorGroups.Add(new ColorGroupItem(standardColors, ColorPickerDataContext.StandardColorsGroupName));

                var recentColors = new ObservableCollection<ColorItem>();
                // Seeding the recent group with the starting color keeps IsNotRecentColor false
                // until a new color is chosen.
                recentColors.Add(new ColorItem(this._selectedColor));
                this.RecentColorsGroup = new ColorGroupItem(recentColors, ColorPickerDataContext.RecentColorsGroupName);
                this.ColorGroups.Add(this.RecentColorsGroup);
            }

            // Only groups present at this point get the handler; a group added to ColorGroups
            // later does not update SelectedColor.
            foreach (var group in this.ColorGroups)
            {
                group.SelectionChanged += this.OnSelectionChanged;
            }
        }

        /// <summary>
        /// Closes a picker hosted in a menu; with no MenuItem ancestor it does nothing. The
        /// stay-open flag is cleared before a left-button MouseUp is raised on the MenuItem, so
        /// anything that reads the flag during that event sees false.
        /// </summary>
        void OnMenuItemClick(Button button)
        {
            var ancestor = VisualTreeHelperEx.FindAncestorByType<MenuItem>(button);
            if (ancestor != null)
            {
                DoesMenuItemStayOpenOnClick = false;
                var args = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
                {
                    RoutedEvent = Mouse.MouseUpEvent
                };
                ancestor.RaiseEvent(args);
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The result flag and the recent list are updated before any window closes. A MetroWindow
        /// ancestor gets DialogResult true and is closed; without one, the button is taken to be
        /// inside a menu and OnMenuItemClick runs.
        /// </summary>
        public void Ok(Button sender)
        {
            IsDialogResultOK = true;
            OnAddToRecentColors();
            var ancestor = VisualTreeHelperEx.FindAncestorByType<MetroWindow>(sender);
            if (ancestor != null)
            {
                ancestor.DialogResult = true;
                ancestor.Close();
                return;
            }
            OnMenuItemClick(sender);
        }

        /// <summary>
        /// Works like Ok but leaves the recent colors alone: a MetroWindow host is closed with
        /// DialogResult false, otherwise the menu path runs.
        /// </summary>
        public void Cancel(Button sender)
        {
            IsDialogResultOK = false;
            var ancestor = VisualTreeHelperEx.FindAncestorByType<MetroWindow>(sender);
            if (ancestor != null)
            {
                ancestor.DialogResult = false;
                ancestor.Close();
                return;
            }
            OnMenuItemClick(sender);
        }

        /// <summary>
        /// Adds the current selection to the recent group only when default groups exist and the
        /// color is not already there, so repeated OKs with the same color add it once.
        /// </summary>
        public void OnAddToRecentColors()
        {
            if (this._initializeDefaultGroups && RecentColorsGroup.Colors.Any(a => a.Color.Equals(this._selectedColor)) == false)
            {
                RecentColorsGroup.Colors.Add(new ColorItem(this._selectedColor));
                OnPropertyChanged(nameof(IsNotRecentColor));
            }
        }

        /// <summary>
        /// Handler attached to each group the constructor built. Routing through the SelectedColor
        /// setter keeps all the notifications in one place.
        /// </summary>
        public void OnSelectionChanged(object sender, ColorEventArgs e)
        {
            SelectedColor = e.Color;
        }

        /// <summary>
        /// A null collection is ignored. The group is found by its resource name and its Colors
        /// collection is swapped. First throws InvalidOperationException when no such group exists,
        /// as when default groups were turned off. No IsNotRecentColor notification is raised here.
        /// </summary>
        public void SetRecentColors(ObservableCollection<ColorItem> colorItems)
        {
            if (colorItems != null)
            {
                var targetColorGroup = ColorGroups.First(group => group.GroupResourceName.Equals(RecentColorsGroupName));
                targetColorGroup.Colors = colorItems;
            }
        }

        /// <summary>
        /// Makes the current selection the only forbidden color, so HasPendingChanges turns false.
        /// No PropertyChanged is raised, so bound views refresh only on the next selection change.
        /// </summary>
        public void ResetForbiddenColors()
        {
            this.ForbiddenColors = new List<Color> { this._selectedColor };
        }
    }
}
