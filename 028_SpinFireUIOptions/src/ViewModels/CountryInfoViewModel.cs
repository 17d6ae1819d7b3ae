using System.Windows;

namespace SpinFire.UI.Options.ViewModels
{
    /// <summary>
    /// ViewModel for country info, with its localized display name and its English name.
    /// </summary>
    public class CountryInfoViewModel : Caliburn.Micro.PropertyChangedBase
    {
        readonly string _key;
        readonly string _englishName;

        public string Key => _key;

        /// <summary>
        /// Looked up on every read, so a language switch shows after NotifyOfDisplayNameChanged; a
        /// missing resource makes TryFindResource return null and this throw.
        /// </summary>
        public string DisplayName => Application.Current.TryFindResource(Key).ToString();

        public string EnglishName => _englishName;

        public void NotifyOfDisplayNameChanged() => NotifyOfPropertyChange(() => DisplayName);

        public CountryInfoViewModel(string key, string englishName)
        {
            _key = key;
            _englishName = englishName;
        }
    }
}
