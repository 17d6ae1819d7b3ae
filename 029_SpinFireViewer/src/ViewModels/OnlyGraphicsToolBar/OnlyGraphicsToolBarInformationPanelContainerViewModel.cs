/*
 * Hosts the only-graphics panel in a container view that can be dragged and that reacts to keys.
 * The constructor builds the panel itself, passing this container in, and adds it to
 * InformationPanels, so the two objects reference each other. Ctrl+F11 reaches the panel's
 * ToggleOnlyGraphics, which forwards to the toolbar panel view model.
 */
using System.Windows.Input;

using Caliburn.Micro;

using SpinFire.Common;

namespace SpinFire.Viewer.ViewModels.OnlyGraphicsToolBar
{
    public class OnlyGraphicsToolBarInformationPanelContainerViewModel : InformationPanelContainerViewModel
    {
        private readonly OnlyGraphicsInformationPanelViewModel _onlyGraphicsInformationPanelViewModel;

        #region ACTION
        public void OnMouseLeftButtonDown(MouseButtonEventArgs args)
        {
            // WPF's DragMove must run while the left button is pressed, which holds when it is
            // called from this handler.
            _informationPanelContainerView.DragMove();
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            // 屏蔽alt+space键,出现菜单栏
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.Space)
            {
                e.Handled = true;
            }
            // Only Graphics, Toggle off only graphics mode.
            else if (e.Key == Key.F11) // Ctrl + F11 is F11
            {
                // Either Ctrl key counts; F11 without Ctrl falls through and does nothing here.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    _onlyGraphicsInformationPanelViewModel.ToggleOnlyGraphics();
                }
            }
        }

        #endregion

        public OnlyGraphicsToolBarInformationPanelContainerViewModel(
            IWindowManager windowManager, 
            IEventAggregator events,
            ToolBarPanelViewModel toolBarPanelViewModel)
            : base(windowManager, events)
        {
            // The panel is created here rather than injected, because it needs this container as
            // its constructor argument.
            _onlyGraphicsInformationPanelViewModel = new OnlyGraphicsInformationPanelViewModel(events, toolBarPanelViewModel, this);
            InformationPanels.Add(_onlyGraphicsInformationPanelViewModel);
        }
    }
}
