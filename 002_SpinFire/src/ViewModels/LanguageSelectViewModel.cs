/*
 * Backs the language selection window. The option list is "CurrentCulture" followed by the
 * supported languages, and the selection is matched to the stored language key. When the user
 * applies a changed choice, ApplyLanguage saves it, reloads the translations and rebuilds the
 * list, then publishes an update-language message and two settings-refresh messages. The class
 * also handles the update-language message itself, so a change made elsewhere also rebuilds its
 * list. When the stored key already equals the selection, the handler does nothing.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace SpinFire.ViewModels
{
    public class LanguageSelectViewModel : Screen, IHandle<UpdateLanguageMessage>
    {
        #region Fields
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Holds the selection as of the last list rebuild; ApplyLanguage compares against it so an
        /// unchanged choice saves and publishes nothing.
        /// </summary>
        private string originalLanguageOption;
        private ObservableCollection<string> languagOptions;
        private string selectedLanguageOption;
        private Window window;
        #endregion
        #region Properties
        public ObservableCollection<string> LanguageOptions
        {
            get { return this.languagOptions; }
        }

        public string SelectedLanguageOption
        {
            get { return this.selectedLanguageOption; }
            set { this.selectedLanguageOption = value; }
        }

        public Window Window { get => this.window; private set => this.window = value; }
        #endregion
        #region Public Methods
        public void Handle(UpdateLanguageMessage message)
        {
            this.CheckCurrentLanguageOption();
        }
        /// <summary>
        /// This method should be invoked after deserialization of user settings in
        /// order to reflect translation changes in current language selection.
        /// </summary>
        public void CheckCurrentLanguageOption()
        {
            // If the user picked an option but did not apply it, the selection differs from the
            // stored key, so an incoming message rebuilds the list and resets the selection to the
            // stored key.
            if (Settings.Default.LanguageKey != this.SelectedLanguageOption)
            {
                ApplicationProperties.UpdateLanguage();
                this.UpdateTranslations();
                this.NotifyOfPropertyChange<ObservableCollection<string>>(() => this.LanguageOptions);
                this.NotifyOfPropertyChange<string>(() => this.SelectedLanguageOption);
                this.DisplayName = Application.Current.TryFindResource("ChooseLanguage").ToString();
            }
        }
        private void UpdateSelectedLanguageOption()
        {
            // FirstOrDefault gives null when the stored key is not in the list; a key of
            // "CurrentCulture" matches the first entry.
            this.selectedLanguageOption = this.languagOptions.FirstOrDefault(a => a.Equals(Settings.Default.LanguageKey));
            this.originalLanguageOption = this.selectedLanguageOption;
        }
        private void ApplyTranslations()
        {
            ApplicationProperties.UpdateLanguage();
            this.UpdateTranslations();
            this.NotifyOfPropertyChange<ObservableCollection<string>>(() => this.LanguageOptions);
            this.NotifyOfPropertyChange<string>(() => this.SelectedLanguageOption);
            this.DisplayName = Application.Current.TryFindResource("ChooseLanguage").ToString();
            // Notify other components to update their translations
            this.eventAggregator.PublishOnUIThread(new UpdateLanguageMessage());
            // Both refresh messages name this view model as sender: one carries a new
            // ApplicationSettings instance, the other the shared default settings.
            this.eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, new ApplicationSettings()));
            this.eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, SharedSettings.Default));
        }
        private void UpdateTranslations()
        {
            if (this.languagOptions == null)
            {
                this.languagOptions = new ObservableCollection<string>();
            }

            // Clearing and refilling keeps the same collection instance, so a view bound to
            // LanguageOptions keeps its binding.
            this.languagOptions.Clear();

            // "CurrentCulture" is always the first entry, followed by the supported languages in
            // their listed order.
            this.languagOptions.Add("CurrentCulture");
            foreach (string language in ApplicationProperties.SupportedLanguages)
            {
                this.languagOptions.Add(language);
            }
            this.UpdateSelectedLanguageOption();
        }
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // Window stays null when the loaded view is not a Window.
            this.Window = view as Window;
        }
        public void ApplyLanguage()
        {
            if (this.selectedLanguageOption != this.originalLanguageOption)
            {
                Settings.Default.LanguageKey = this.selectedLanguageOption;
                Settings.Default.Save();
                this.ApplyTranslations();
            }
        }
        #endregion
        #region Constructor
        public LanguageSelectViewModel(IEventAggregator events)
        {
            this.eventAggregator = events;

            // The list is built before subscribing, and subscription is skipped when no aggregator
            // is given.
            ScreenViewModelUtilities.SetDisplayName(this, "ChooseLanguage");

            this.UpdateTranslations();

            if (this.eventAggregator != null)
            {
                this.eventAggregator.Subscribe(this);
            }
        }
        #endregion
    }
}
