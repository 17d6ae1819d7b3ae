/// <summary>
///  Dialog view model to select which translations (current language only) are to be cleared.
/// </summary>

using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SpinFire.ViewModels
{
    public class ResetTranslationsDialogViewModel : Screen
    {
        #region Fields
        /// <summary>
        /// Holds only the modified items from the constructor's input, each checked at the start.
        /// </summary>
        private readonly List<TranslationItemViewModel> translationItems;
        #endregion
        #region Properties
        public static string ApplyName
        {
            get { return Application.Current.TryFindResource("Reset").ToString(); }
        }

        public List<TranslationItemViewModel> TranslationItems
        {
            get { return this.translationItems;}
        }

        public bool IsAnyChecked
        {
            // True when at least one listed item is checked; false when the list is empty.
            get { return this.TranslationItems.Any(a => a.IsChecked == true); }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Raised by each kept item when its checked state changes, so bindings to IsAnyChecked
        /// re-read it.
        /// </summary>
        private void CheckBox_IsCheckedChanged(object sender, EventArgs e)
        {
            this.NotifyOfPropertyChange<bool>(() => this.IsAnyChecked);
        }
        #endregion
        #region Protected Methods
        protected override void OnViewLoaded(object view)
        {
            // The title comes from the "ResetTranslations" resource and is set before the base
            // load handling runs.
            this.DisplayName = Application.Current.TryFindResource("ResetTranslations").ToString();
            base.OnViewLoaded(view);
        }
        #endregion Protected Methods
        #region Public Methods
        public void Ok()
        {
            // Closes with a true result; which translations to reset is left in the items'
            // IsChecked values.
            this.TryClose(true);
        }
        #endregion Public Methods
        #region Constructor
        public ResetTranslationsDialogViewModel(IEnumerable<TranslationItemViewModel> translationItems)
        {
            this.translationItems = new List<TranslationItemViewModel>();
            foreach (TranslationItemViewModel item in translationItems)
            {
                // Unmodified items are dropped. Modified items start checked, so by default every
                // modified translation is selected for reset.
                if (item.IsModified)
                {
                    item.IsChecked = true;
                    item.IsCheckedChanged += CheckBox_IsCheckedChanged;
                    this.translationItems.Add(item);
                }
            }
        }
        #endregion
    }
}
