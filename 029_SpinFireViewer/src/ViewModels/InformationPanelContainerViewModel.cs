using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Caliburn.Micro;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Small tool window over the graphics that holds information panels. It opens when one of its
    /// panels becomes visible and hides when none is; closing it closes every panel.
    /// </summary>
    public abstract class InformationPanelContainerViewModel : Screen
    {
        protected readonly IWindowManager _windowManager;

        protected readonly IEventAggregator _events;

        /// <summary>
        /// The window Caliburn created for this container, once shown.
        /// </summary>
        protected Window _informationPanelContainerView;

        private double _left;

        private double _top;

        public BindableCollection<InformationPanelViewModel> InformationPanels { get; } = new BindableCollection<InformationPanelViewModel>();

        public double Left
        {
            get => _left;
            set
            {
                _left = value;
                NotifyOfPropertyChange(() => Left);
            }
        }

        public double Top
        {
            get => _top;
            set
            {
                _top = value;
                NotifyOfPropertyChange(() => Top);
            }
        }

        public virtual void UpdateDisplayName(bool forceUpdate = false)
        {
        }

        public virtual void UpdateDisplayNameForTrackingProperties(string measurementDisplayNameResourceKey)
        {
        }

        /// <summary>
        /// Called when a result panel closes itself.
        /// </summary>
        public virtual void OnCloseResultPanel()
        {
        }

        /// <summary>
        /// The user closed the container: each panel is told, and hides itself.
        /// </summary>
        public void Close()
        {
            foreach (var panel in InformationPanels.ToList())
            {
                panel.OnPanelContainerClose();
            }
        }

        /// <summary>
        /// Places the container at the top left (leftPriority) or top right corner of the main
        /// window; with ensureVisibility it is then moved back inside the work area.
        /// </summary>
        public void UpdateLocation(bool ensureVisibility = false, bool leftPriority = false)
        {
            var owner = Application.Current?.MainWindow;
            if (owner == null)
            {
                return;
            }

            double width = _informationPanelContainerView?.ActualWidth ?? 0;
            double height = _informationPanelContainerView?.ActualHeight ?? 0;
            double left = leftPriority ? owner.Left : owner.Left + owner.ActualWidth - width;
            double top = owner.Top;

            if (ensureVisibility)
            {
                var area = SystemParameters.WorkArea;
                left = System.Math.Max(area.Left, System.Math.Min(left, area.Right - width));
                top = System.Math.Max(area.Top, System.Math.Min(top, area.Bottom - height));
            }

            Left = left;
            Top = top;
        }

        /// <summary>
        /// Sizes the window to its panels. Unless doNotRequestFalling is set, the window is then
        /// moved so the grown window stays on the screen.
        /// </summary>
        public void FitToContent(bool doNotRequestFalling = false)
        {
            if (_informationPanelContainerView == null)
            {
                return;
            }

            _informationPanelContainerView.SizeToContent = SizeToContent.WidthAndHeight;

            if (!doNotRequestFalling)
            {
                _informationPanelContainerView.UpdateLayout();
                UpdateLocation(ensureVisibility: true);
            }
        }

        protected override void OnViewAttached(object view, object context)
        {
            _informationPanelContainerView = view as Window;
            base.OnViewAttached(view, context);
        }

        private void OnInformationPanelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (InformationPanelViewModel panel in e.NewItems?.OfType<InformationPanelViewModel>() ?? Enumerable.Empty<InformationPanelViewModel>())
            {
                panel.PropertyChanged += OnInformationPanelPropertyChanged;
            }
        }

        private void OnInformationPanelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(InformationPanelViewModel.Visibility))
            {
                return;
            }

            if (InformationPanels.Any(a => a.Visibility == Visibility.Visible))
            {
                if (_informationPanelContainerView == null)
                {
                    _windowManager.ShowWindow(this);
                }
                else
                {
                    _informationPanelContainerView.Show();
                }

                UpdateDisplayName();
            }
            else
            {
                _informationPanelContainerView?.Hide();
            }
        }

        protected InformationPanelContainerViewModel(IWindowManager windowManager, IEventAggregator events)
        {
            _windowManager = windowManager;
            _events = events;
            InformationPanels.CollectionChanged += OnInformationPanelsChanged;
        }
    }
}
