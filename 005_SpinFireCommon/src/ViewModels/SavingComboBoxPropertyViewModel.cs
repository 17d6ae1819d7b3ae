using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// A saving property shown as a combo box over every value of TEnum, each with a localized
    /// label.
    /// </summary>
    public class SavingComboBoxPropertyViewModel<TEnum> : SavingPropertyViewModel<TEnum> where TEnum : struct
    {
        private readonly string _translationsKeyPostfix;
        private Dictionary<TEnum, string> _translationsByType;
        public Dictionary<TEnum, string> TranslationsByType
        {
            get => _translationsByType;
            private set => _translationsByType = value;
        }
        public void UpdateTranslationsByType()
        {
            // The resource key is the enum name plus the postfix; a value with several names is
            // listed once. A missing resource makes ToString throw on null.
            TranslationsByType = Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Distinct().ToDictionary(a => a, (a) =>
                Application.Current.TryFindResource(a.ToString() + this._translationsKeyPostfix).ToString());
        }

        public SavingComboBoxPropertyViewModel(SavingPropertiesViewModel savingPropertiesViewModel, TEnum value, string translationsKeyPostfix = null) :
            base(savingPropertiesViewModel, value)
        {
            this._translationsKeyPostfix = translationsKeyPostfix;
            UpdateTranslationsByType();
        }
    }
}
