/*
 * Abstract base for rows in a tree view that compares settings: each row has a fixed name,
 * optional current and old values and error text with defaults that subclasses override, and an
 * expand flag. Section rows expose their property items as tree children.
 */
using System.Collections;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Controls.TreeListView;

namespace SpinFire.Common.ViewModels
{
    public abstract class CompareSettingsItemViewModel : PropertyChangedBase, ITreeSort
    {
        private bool isExpanded;
        private readonly string name;

        public string Name => name;
        public virtual object Value => null;
        public virtual object OldValue => null;
        public virtual string Error => null;
        public virtual bool IsEnabled => true;
        public virtual TextAlignment ErrorTextAlignment => TextAlignment.Left;
        public virtual Visibility Visibility => Visibility.Visible;

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                // Setting the same value again raises no notification.
                if (isExpanded == value)
                {
                    return;
                }

                isExpanded = value;
                NotifyOfPropertyChange(() => IsExpanded);
            }
        }

        /// <summary>
        /// Only section rows have children; every other row is a leaf and returns null.
        /// </summary>
        public IList Children => this is CompareSettingsSectionItemViewModel section ? section.CompareSettingsPropertyItems : null;

        /// <summary>
        /// Rows sort by name whatever column is requested.
        /// </summary>
        public object GetSortingValue(string propertyName) => Name;

        protected CompareSettingsItemViewModel(string name)
        {
            this.name = name;
        }
    }
}
