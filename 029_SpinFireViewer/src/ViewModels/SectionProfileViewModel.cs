/*
 * Wraps a section profile model for list binding: read-only values come straight from the model,
 * and the selection and visibility flags write through to it, raising change notifications only
 * when the value actually changes.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Sectioning;

namespace SpinFire.Viewer.ViewModels
{
    public class SectionProfileViewModel : PropertyChangedBase
    {
        #region Fields

        /// <summary>
        /// The view model keeps no state of its own, so every read and write goes through this
        /// model.
        /// </summary>
        private readonly SectionProfileModel _sectionProfileModel;

        #endregion

        #region Properties

        public string Name => _sectionProfileModel.Name;

        /// <summary>
        /// Area and Perimeter are the raw numbers; the Formatted properties give the model's
        /// display strings.
        /// </summary>
        public double Area => _sectionProfileModel.AreaProperties.Area;

        public double Perimeter => _sectionProfileModel.AreaProperties.Perimeter;

        public string FormattedArea => _sectionProfileModel.FormattedArea;

        public string FormattedPerimeter => _sectionProfileModel.FormattedPerimeter;

        public string FormattedCentroid => _sectionProfileModel.FormattedCentroid;

        public bool IsSelected
        {
            get => _sectionProfileModel.IsSelected;
            set
            {
                // The equality check means assigning the current value neither touches the model
                // nor raises a notification.
                if (value != _sectionProfileModel.IsSelected)
                {
                    _sectionProfileModel.IsSelected = value;

                    NotifyOfPropertyChange(() => IsSelected);
                }
            }
        }

        public bool IsVisible
        {
            get => _sectionProfileModel.IsVisible;
            set
            {
                if (value != _sectionProfileModel.IsVisible)
                {
                    _sectionProfileModel.IsVisible = value;

                    NotifyOfPropertyChange(() => IsVisible);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Used by the export table with column tag names as keys, and answered by the model.
        /// </summary>
        public object GetPropertyValue(string columnName)
        {
            return _sectionProfileModel.GetPropertyValue(columnName);
        }

        #endregion

        #region Constructors

        public SectionProfileViewModel(SectionProfileModel sectionProfileModel)
        {
            _sectionProfileModel = sectionProfileModel;
        }

        #endregion
    }
}
