/*
 * Hosts one shortcut toolbar panel inside the inherited information panel container. The
 * constructor creates the panel and adds it to InformationPanels, and later calls work through the
 * stored field. Ctrl+T toggles the panel's visibility, and the container can move to a default
 * location and announce its new position.
 */
using Caliburn.Micro;
using static SpinFire.IO.Models.ShortcutToolBar.ShortcutToolBarModel;
using SpinFire.Viewer.Messages;
using System.Windows;
using System.Windows.Input;

namespace SpinFire.Viewer.ViewModels.ShortcutToolBar
{
    public class ShortcutToolBarInformationPanelContainerViewModel : InformationPanelContainerViewModel
    {
        private readonly ShortcutToolBarInformationPanelViewModel _shortcutToolBarInformationPanelViewModel;

        private bool _ensureVisibility = false;

        public bool EnsureVisibility
        {
            get { return _ensureVisibility; }
            set { _ensureVisibility = value; }
        }

        public void MoveToDefaultLocation()
        {
            // The location is updated before publishing, so the message carries the new Left and
            // Top.
            UpdateLocation(ensureVisibility: true, leftPriority: true);
            _shortcutToolBarInformationPanelViewModel.Events.PublishOnUIThread(new UpdateShortcutToolBarAnchorableMessage(locationPoint: new Point(Left, Top)));
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.T)
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // Only Visible becomes Hidden; any other value, Collapsed included, becomes
                    // Visible.
                    _shortcutToolBarInformationPanelViewModel.Visibility = _shortcutToolBarInformationPanelViewModel.Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
                }
            }
        }

        public ShortcutToolBarInformationPanelContainerViewModel(IWindowManager windowManager, IEventAggregator events,
            ToolBarPanelViewModel toolBarPanelViewModel, ShortcutToolBarType shortcutToolBarType = ShortcutToolBarType.ShortcutToolBar3D) : base(windowManager, events)
        {
            // The field is assigned inside the Add call, so the panel in InformationPanels is the
            // same object the other methods use.
            InformationPanels.Add(_shortcutToolBarInformationPanelViewModel = new ShortcutToolBarInformationPanelViewModel(events, toolBarPanelViewModel, shortcutToolBarType, this));
        }
    }
}
