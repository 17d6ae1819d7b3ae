/*
 * Wraps a quick access toolbar item, or one of its menu entries, as a bindable view model,
 * resolving the icon key from application resources. The toolbar-item constructor also builds view
 * models, sharing the same event aggregator, for the item's default menu entry and for each
 * dropdown entry. When the item uses a dropdown template, the default entry is replaced by the
 * first dropdown child flagged as the default action, or by null if none is flagged. Clicking an
 * enabled item publishes a panel message carrying its message type on the UI thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Caliburn.Micro;
using SpinFire.Messages;
using SpinFire.Models.QuickAccessToolBar;
using SpinFire.Common.Utilities;

namespace SpinFire.ViewModels.QuickAccessToolBar
{
    public class QuickAccessToolBarItemViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Passed unchanged to every child view model built in the constructors, so nested entries
        /// publish through the same aggregator.
        /// </summary>
        private readonly IEventAggregator _events;

        // -----------------------------
        // Backing fields
        // -----------------------------
        private bool _selected;
        private bool _enabled;
        private ImageSource _icon;
        private bool _default;
        private bool _is3DDocumentEnabled;
        private bool _is2DDocumentEnabled;
        private QuickAccessToolBarItemViewModel _qatbvmDefaultMenuItemModel;
        private QuickAccessToolBarActionType _userControlTemplate;

        // -----------------------------
        // Public properties
        // -----------------------------
        public string Name { get; private set; }
        public string Id { get; private set; }
        public string ToolTip { get; private set; }
        public string InputGestureText { get; private set; }
        public QuickAccessToolBarPanelMessage.MessageType MessageType { get; private set; }
        public bool IsVisible { get; set; }
        public string Group { get; private set; }

        public ImageSource Icon
        {
            get => _icon;
            private set
            {
                // Reference comparison, so assigning the same resource instance again raises no
                // change notification.
                if (_icon == value) return; // Prevent unnecessary updates
                _icon = value;
                NotifyOfPropertyChange(() => Icon);
            }
        }

        public bool IsSelected
        {
            get => _selected;
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    NotifyOfPropertyChange(() => IsSelected);
                }
            }
        }

        public bool IsEnabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    NotifyOfPropertyChange(() => IsEnabled);
                }
            }
        }

        /// <summary>
        /// Unlike IsSelected and IsEnabled, these setters raise no change notification, so bindings
        /// are not told about changes made after construction.
        /// </summary>
        public bool Requires3DDocument
        {
            get => _is3DDocumentEnabled;
            set { _is3DDocumentEnabled = value; }
        }
        public bool Requires2DDocument
        {
            get => _is2DDocumentEnabled;
            set { _is2DDocumentEnabled = value; }
        }

        /// <summary>
        /// Computed from UserControlTemplate, whose setter raises no notification, so this value is
        /// not announced to bindings when the template changes later.
        /// </summary>
        public bool HasDropdownMenu => UserControlTemplate != QuickAccessToolBarActionType.None;
        public List<QuickAccessToolBarItemViewModel> DropDownMenuItems { get; private set; }
        public QuickAccessToolBarItemViewModel DefaultMenuItemModel
        {
            get => _qatbvmDefaultMenuItemModel;
            private set { _qatbvmDefaultMenuItemModel = value; }
        }

        public QuickAccessToolBarActionType UserControlTemplate
        {
            get { return _userControlTemplate; }
            set { _userControlTemplate = value; }
        }

        public bool IsDefaultAction
        {
            get { return _default; }

            set
            {
                if (_default != value)
                {
                    _default = value;
                    NotifyOfPropertyChange(() => IsDefaultAction);
                }
            }
        }

        // -----------------------------
        // Helpers
        // -----------------------------
        public static bool IsNormalScreen => ApplicationProperties.CurrentScreenMode == ApplicationProperties.ScreenMode.Normal;

        /// <summary>
        /// Returns null for a null or blank key, when there is no current Application, when the key
        /// is not found, or when the resource is not an ImageSource, for example a Geometry.
        /// </summary>
        private static ImageSource TryResolveIcon(string iconKey)
        {
            if (string.IsNullOrWhiteSpace(iconKey))
                return null;

            // TryFindResource can return DrawingImage, BitmapSource, Geometry, etc.
            return Application.Current?.TryFindResource(iconKey) as ImageSource;
        }

        /// <summary>
        /// A disabled item ignores the click and publishes nothing.
        /// </summary>
        public void OnMenuItemClicked()
        {
            if (IsEnabled)
            {
                _events.PublishOnUIThread(new QuickAccessToolBarPanelMessage(MessageType));
            }
        }

        public QuickAccessToolBarItemViewModel(IEventAggregator events, QuickAccessToolBarItem quickAccessToolBarItem)
        {
            _events = events;

            Id = quickAccessToolBarItem.Id;
            Name = quickAccessToolBarItem.Name;
            // Only null falls back to "General"; an empty group string is kept as is.
            Group = quickAccessToolBarItem.Group ?? "General";
            Icon = TryResolveIcon(quickAccessToolBarItem.Icon);

            ToolTip = quickAccessToolBarItem.ToolTip;
            InputGestureText = quickAccessToolBarItem.InputGestureText;

            MessageType = quickAccessToolBarItem.MessageType;
            UserControlTemplate = quickAccessToolBarItem.UserControlTemplate;
            IsVisible = quickAccessToolBarItem.IsVisible;
            IsEnabled = quickAccessToolBarItem.IsEnabled;
            Requires3DDocument = quickAccessToolBarItem.Requires3DDocument;
            Requires2DDocument = quickAccessToolBarItem.Requires2DDocument;

            if (quickAccessToolBarItem.DefaultMenuItemModel != null)
            {
                // This assignment can be overwritten by the dropdown lookup at the end of the
                // constructor.
                DefaultMenuItemModel = new QuickAccessToolBarItemViewModel(_events, quickAccessToolBarItem.DefaultMenuItemModel);
            }

            // Always created, even when the model has no dropdown entries, so callers can
            // enumerate it without a null check.
            DropDownMenuItems = new List<QuickAccessToolBarItemViewModel>();

            if (quickAccessToolBarItem.DropdownMenuItems != null)
            {
                foreach (var nestedMenuItemModel in quickAccessToolBarItem.DropdownMenuItems)
                {
                    var qatbvm = new QuickAccessToolBarItemViewModel(_events, nestedMenuItemModel);
                    DropDownMenuItems.Add(qatbvm);
                }
            }
            // DropDownMenuItems is never null here, so only HasDropdownMenu decides. Example: with
            // a template other than None and children A (not default) and B (default), B becomes
            // the default entry. If no child is flagged, the value becomes null, even if one was
            // built from the model above.
            if (HasDropdownMenu && DropDownMenuItems != null)
            {
                DefaultMenuItemModel = DropDownMenuItems.FirstOrDefault(a => a.IsDefaultAction);
            }
        }

        /// <summary>
        /// Builds a menu entry. It is always visible, starts unselected, never has children, and
        /// leaves Group unset.
        /// </summary>
        public QuickAccessToolBarItemViewModel(IEventAggregator events, QuickAccessToolBarMenuItemModel quickAccessMenuToolBarItem)
        {
            _events = events;

            Id = quickAccessMenuToolBarItem.Id;
            Name = quickAccessMenuToolBarItem.Name;
            Icon = TryResolveIcon(quickAccessMenuToolBarItem.Icon);

            ToolTip = quickAccessMenuToolBarItem.ToolTip;
            InputGestureText = quickAccessMenuToolBarItem.InputGestureText;

            MessageType = quickAccessMenuToolBarItem.MessageType;

            IsEnabled = quickAccessMenuToolBarItem.IsEnabled;
            IsVisible = true;
            IsSelected = false;
            Requires3DDocument = quickAccessMenuToolBarItem.Requires3DDocument;
            Requires2DDocument = quickAccessMenuToolBarItem.Requires2DDocument;
            UserControlTemplate = quickAccessMenuToolBarItem.UserControlTemplate;
            // Only this constructor copies the flag. The toolbar-item constructor leaves it false,
            // so the lookup above finds a default only among children whose view model set it
            // true.
            IsDefaultAction = quickAccessMenuToolBarItem.IsDefaultAction;
            // Menu entries get an empty list rather than null, which matches the toolbar-item
            // constructor.
            DropDownMenuItems = new List<QuickAccessToolBarItemViewModel>();
        }
    }
}
