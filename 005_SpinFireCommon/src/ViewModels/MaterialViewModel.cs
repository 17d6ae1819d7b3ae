using System.Collections.Generic;
using System.Globalization;
using Caliburn.Micro;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// One material of the materials list: its key (built-in materials carry the resource key of
    /// their localized name), its name and its density in grams per cubic centimetre.
    /// </summary>
    public class MaterialViewModel : PropertyChangedBase
    {
        private string _name;
        private double _density;
        private bool _isSelected;

        public MaterialViewModel(string key, string name, double density)
        {
            Key = string.IsNullOrWhiteSpace(key) ? null : key;
            _name = name;
            _density = density;
        }

        public string Key { get; }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        public double Density
        {
            get => _density;
            set
            {
                _density = value;
                NotifyOfPropertyChange(() => Density);
                NotifyOfPropertyChange(() => DensityString);
            }
        }

        public string DensityString => _density.ToString(CultureInfo.CurrentCulture);

        public bool IsSelected => _isSelected;

        /// <summary>
        /// Selects this material and clears the selection of every other one in the list.
        /// </summary>
        public void Select(IEnumerable<MaterialViewModel> materials)
        {
            materials.Apply(a => a.Deselect());
            _isSelected = true;
            NotifyOfPropertyChange(() => IsSelected);
        }

        public void Deselect()
        {
            _isSelected = false;
            NotifyOfPropertyChange(() => IsSelected);
        }
    }
}
