/*
 * Holds a missing part's name, fixed at construction, and a selection flag that raises a property
 * change on every set, even when the value is unchanged.
 */
#region using

using Caliburn.Micro;

#endregion

namespace SpinFire.Viewer.ViewModels
{
    public class MissingPartViewModel : PropertyChangedBase
    {
        private bool isSelected;
        private readonly string name;

        public string Name => name;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }

        public MissingPartViewModel(string name)
        {
            this.name = name;
        }
    }
}
