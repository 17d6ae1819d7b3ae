/*
 * Bundles a translation item view model with a replacement translation string, both fixed when the
 * object is built.
 */
using SpinFire.ViewModels;

namespace SpinFire.Messages
{
    public class ChangeTranslationMessage
    {
        public TranslationItemViewModel TranslationItemViewModel { get; private set; }

        public string NewTranslation { get; private set; }

        /// <summary>
        /// Arguments are stored unchecked, null included.
        /// </summary>
        public ChangeTranslationMessage(TranslationItemViewModel translationItemViewModel, string newTranslation)
        {
            TranslationItemViewModel = translationItemViewModel;
            NewTranslation = newTranslation;
        }
    }
}
