/*
 * Pairs a resource key with its localized text for option lists: DisplayName looks the key up on
 * every read and falls back to the key itself, and UpdateDisplayName raises a change notification
 * so bound views read it again after the resources change.
 */
using Caliburn.Micro;
using System.Windows;

namespace SpinFire.Common.ViewModels
{
    public class LocalizedStringOptionViewModel : PropertyChangedBase
    {
        #region Properties
        public string DisplayName => Application.Current.TryFindResource(Key) as string ?? Key;

        public string Key { get; set; }
        #endregion

        #region Constructor
        public LocalizedStringOptionViewModel(string stringKey)
        {
            Key = stringKey;
        }
        #endregion

        #region Methods
        public void UpdateDisplayName()
        {
            NotifyOfPropertyChange(() => DisplayName);
        }

        public override string ToString() => Key;

        #endregion
    }
}
