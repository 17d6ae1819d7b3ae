/*
 * Holds one reference set's name for binding. The Name setter raises a change notification only
 * when the value differs, and the constructor stores the name without notifying.
 */
using SpinFire.Common.Utilities;
using SpinFire.Controls.Interfaces;

namespace SpinFire.Common.ViewModels
{
	public class PreferredReferenceSetViewModel : ValidatingScreen<PreferredReferenceSetViewModel>, IName
	{
		public string Name
		{
			get => this._name;
            set
            {
                if (this._name == value)
                    return;

                this._name = value;
                this.NotifyOfPropertyChange(() => this.Name);
            }
		}
		public bool IsSelected { get => _isSelected; private set => this._isSelected = value; }

		private string _name;

		public PreferredReferenceSetViewModel(string name)
		{
			this._name = name;
		}

		private bool _isSelected;
	}
}
