using Caliburn.Micro;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// One line width offered in the 2D line properties; checking it makes it the line's width.
    /// </summary>
    public class Line2DWidthViewModel : PropertyChangedBase
    {
        private readonly Line2DPropertiesViewModel _line2DPropertiesViewModel;
        private bool _isChecked;

        public string Name { get; }

        public float ActualWidth { get; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;

                _isChecked = value;
                NotifyOfPropertyChange(() => IsChecked);
                if (value)
                {
                    _line2DPropertiesViewModel.SelectedLine2DWidthViewModel = this;
                }
            }
        }

        public Line2DWidthViewModel(Line2DPropertiesViewModel line2DPropertiesViewModel, string name, float actualWidth)
        {
            _line2DPropertiesViewModel = line2DPropertiesViewModel;
            Name = name;
            ActualWidth = actualWidth;
        }
    }
}
